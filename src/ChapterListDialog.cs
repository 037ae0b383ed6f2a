/*
 * Builds the chapter list dialog: one list item per chapter reported by GameData, each wired to
 * open that chapter's level list. Initialize then scrolls the list to a starting chapter. That is
 * the chapter whose level range holds the current level, unless Reg.chapterIndex holds an earlier
 * choice. Picking a chapter stores its index in Reg, stacks LevelListDialogB and closes this
 * dialog. Close and escape return home instead. WillClose disposes every created item and removes
 * the button listeners.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 關卡清單
public class ChapterListDialog : DialogBase<ChapterListDialogContext> {
	public override DialogType DialogType { get { return DialogType.ChapterListDialog; } }
	private List<ChapterListItem> items = new List<ChapterListItem>();

	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private ChapterListItem chapterListItem;
	[SerializeField] private Button closeButton;
	[SerializeField] private Button addCoinsButton;
	
	private Story currentStory;
	private bool isEndLevel;

	public override void Initialize(DialogContext context) {
		base.Initialize(context);
		currentStory = dialogContext.Story;
		isEndLevel = dialogContext.IsEndLevel;
		int chapterCount = GameData.GetChapterCount();
		for (int i = 0; i < chapterCount; i++) {
			ChapterListItem chapter = Instantiate(chapterListItem, scrollRect.content);
			chapter.Init(i, currentStory, isEndLevel);
			// A per-iteration copy is needed because the for-loop variable i is shared by all
			// lambdas; capturing it directly would pass chapterCount to every click.
			int index = i;
			chapter.myButton.onClick.AddListener(() => OnChapterClicked(index));
			items.Add(chapter);
		}

		// Stays 0 when no chapter's startLevel..endLevel range contains CurrentLevel.
		int moveTo = 0;
		for (int i = 0; i < chapterCount; i++) {
			ChapterInfo info = GameData.GetChapterByIndex(i);
			int curLv = GameData.CurrentLevel;
			if (curLv >= info.startLevel && curLv <= info.endLevel) {
				moveTo = i;
				break;
			}
		}
		
		// A non-negative Reg.chapterIndex (set in OnChapterClicked) overrides the computed
		// chapter, so reopening returns to the last chapter picked.
		moveTo = Reg.chapterIndex < 0 ? moveTo : Reg.chapterIndex;
		// Duration 0 moves the content at once; for moveTo 2 the target Y is 2*989-10 = 1968.
		scrollRect.content.DOLocalMoveY(moveTo * 989 - 10 , 0);
		
		closeButton.onClick.AddListener(OnCloseClicked);
		addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
	}

	protected override void WillClose() {
		foreach (var item in items) {
			item.Dispose();
		}

		closeButton.onClick.RemoveAllListeners();
		addCoinsButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	protected override void DoOpenAction() {
		// The panel stays invisible for 0.5 s and then appears at full alpha at once, with no
		// fade.
		canvasGroup.alpha = 0;
		tweener = DOTween.Sequence();
		tweener.AppendInterval(0.5f);
		tweener.AppendCallback(() => {
			canvasGroup.alpha = 1;
		});
	}

	protected override void DoCloseAction() {
		// Delays the base close animation by 0.5 s.
		tweener = DOTween.Sequence();
		tweener.AppendInterval(0.5f);
		tweener.AppendCallback(()=>{
			base.DoCloseAction();
		});
	}

	public override void OnEscapeClose() {
		Close();
		SceneNavigator.GoHome();
	}

	public void OnCloseClicked() {
		Close();
		SceneNavigator.GoHome();
	}

	public void OnChapterClicked(int index) {
		Reg.chapterIndex = index;
		// The next dialog is stacked before this one closes, then the scene transition is shown.
		LevelListDialogBContext levelListContext = new LevelListDialogBContext(currentStory,index,"main");
		DialogManager.ShowDialog(DialogType.LevelListDialogB, levelListContext, DialogShowOption.STACK);
		Close();
		SceneNavigator.ShowTransation(null);
	}
	
	private void OnAddCoinsClicked(){
		SoundHelper.Button();
		DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), 
			DialogShowOption.STACK);
	}
}
