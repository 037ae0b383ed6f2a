/*
 * Plays a chapter's story exchange. NPC lines are typed out one at a time, each followed by a next
 * button showing the matching player reply, alongside a mission card. Initialize hides the speech
 * and button, then after 0.5 s attaches listeners and opens either the mission card or, for
 * chapters starting at level 1, the first NPC line. NPCSayIndex and PlayerSayIndex advance
 * together; OnNextButtonClick uses them to choose between closing, showing the card and the next
 * NPC line. The card shows the current chapter's task when isNewMission is true, else the last
 * chapter's task with a stamp; submitting closes or resumes the talk accordingly.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterTalkDialogContext : DialogContext {
	public bool IsNew { get; private set; }
	public ChapterInfo CurrentChapterInfo { get; private set; }
	public ChapterInfo LastChapterInfo { get; private set; }

	public ChapterTalkDialogContext(bool isNewMission, ChapterInfo chapterInfo, ChapterInfo lastChapterInfo, MessageTracking from = null) : base(from) {
		IsNew = isNewMission;
		CurrentChapterInfo = chapterInfo;
		LastChapterInfo = lastChapterInfo;
	}
}

public class ChapterTalkDialog : DialogBase<ChapterTalkDialogContext> {
	public override DialogType DialogType { get { return DialogType.ChapterTalkDialog; } }

	[SerializeField] private Button nextButton;
	[SerializeField] private CanvasGroup nextButtonCanvasGroup;
	[SerializeField] private CanvasGroup NPCSayCanvasGroup;
	[SerializeField] private Image npcSayBg;
	[SerializeField] private Text NPCSayText;
	[SerializeField] private Text playerSayText;
	[SerializeField] private Text adjustPlayerSay;
	[SerializeField] private Text title;
	[SerializeField] private Text introduce;
	[SerializeField] private Image item;
	[SerializeField] private Image stamp;
	[SerializeField] private Button submitButton;
	[SerializeField] private CanvasGroup missionGroup;
	[SerializeField] private RectTransform missionRectTransform;
	[SerializeField] private Sprite[] itemSprites;
	private bool isNewMission = true;
	
	private ChapterInfo chapterInfo;
	private ChapterInfo lastChapterInfo;
	private int NPCSayIndex;
	private int PlayerSayIndex;
	private bool isPlayerSayNull;
	private float hightDifference;

	public override void Initialize(DialogContext context) {
		base.Initialize(context);
		// Captured before any resizing, so the padding between text and background stays constant:
		// bg 200 and text 150 give 50, and text grown to 300 makes the bg 350.
		float bgHeight = npcSayBg.rectTransform.sizeDelta.y;
		hightDifference = bgHeight - NPCSayText.rectTransform.sizeDelta.y;
		isNewMission = dialogContext.IsNew; 
		chapterInfo = dialogContext.CurrentChapterInfo;
		lastChapterInfo = dialogContext.LastChapterInfo;
		isPlayerSayNull = CollectionHelper.IsNullOrEmpty(chapterInfo.playerSay);
		// Scale (0,0,1) keeps the card flat and invisible until MissionOpenAction scales it to 1.
		missionRectTransform.localScale = Vector3.forward;
		
		SetView();
		// Button listeners are only attached after this delay, so clicks in the first 0.5 s do
		// nothing.
		Timer.Schedule(0.5f, () => {
			SetButtons();
			
			// Any chapter not starting at level 1 opens on the mission card; the level-1 chapter
			// starts straight with NPC speech and hides the card.
			if (chapterInfo.startLevel != 1) {
				MissionInit();
			} else {
				ShowNPCSay();
				missionRectTransform.gameObject.SetActive(false);
			}
		}, this);
	}

	protected override void DoOpenAction() {
		
	}

	protected override void WillClose() {
		RemoveButtons();
		StopAllCoroutines();
		base.WillClose();
	}

	protected override void DoCloseAction() {
		// The transition callback runs first, then DidClose after 0.45 s; SetUpdate(true) runs it
		// on unscaled time, so it finishes even when time is paused.
		tweener = DOTween.Sequence();
		tweener.AppendCallback(() => SceneNavigator.ShowTransation(null));
		tweener.AppendInterval(0.45f);
		tweener.AppendCallback(DidClose);
		tweener.SetUpdate(true);
	}

	private void SetView() {
		NPCSayCanvasGroup.alpha = 0;
		NPCSayCanvasGroup.gameObject.SetActive(false);
		nextButtonCanvasGroup.alpha = 0;
		nextButtonCanvasGroup.gameObject.SetActive(false);
	}
	
	private void SetButtons() {
		submitButton.onClick.AddListener(OnSubmitClicked);
		nextButton.onClick.AddListener(OnNextButtonClick);
	}

	private void RemoveButtons() {
		submitButton.onClick.RemoveAllListeners();
		nextButton.onClick.RemoveAllListeners();
	}

	private void ShowNPCSay() {
		if(!NPCSayCanvasGroup.gameObject.activeSelf){
			NPCSayCanvasGroup.gameObject.SetActive(true);
		}

		string msg;
		// Once the NPC lines run out, an empty line is typed instead.
		if (NPCSayIndex < chapterInfo.NPCSay.Count) {
			msg = chapterInfo.NPCSay[NPCSayIndex++];
		} else {
			msg = string.Empty;
		}

		NPCSayText.text = string.Empty;
		// After 0.1 s the line types over 2 s, resizing the background every tick; the fade is
		// inserted at time 0 so it overlaps the delay, and completion brings up the next button.
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(0.1f);
		sequence.Append(NPCSayText.DOText(msg, 2f).OnUpdate(() => {
			float textHeight = NPCSayText.rectTransform.sizeDelta.y;
			var rect = npcSayBg.rectTransform;
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, textHeight + hightDifference);
		}));
		sequence.Insert(0, NPCSayCanvasGroup.DOFade(1f, 0.3f));
		sequence.OnComplete(ShowNextButton);
	}

	private void HideNPCSay() {
		var sequence = DOTween.Sequence();
		sequence.Append(NPCSayCanvasGroup.DOFade(0, 0.2f));
		sequence.OnComplete(() => {
			NPCSayText.text = string.Empty;
		});
	}

	private void ShowNextButton() {
		// The button stays non-interactable until its fade-in completes, so it cannot be clicked
		// mid-animation.
		SetNextButtonState(false);
		if (!nextButtonCanvasGroup.gameObject.activeSelf) {
			nextButtonCanvasGroup.gameObject.SetActive(true);
		}

		if (PlayerSayIndex < chapterInfo.playerSay.Count) {
			string str = chapterInfo.playerSay[PlayerSayIndex++];
			// adjustPlayerSay receives the reply padded with extra characters, five for replies of
			// six or fewer characters and three otherwise; playerSayText shows the unpadded reply.
			if (str.Length <= 6) {
				adjustPlayerSay.text = str + "AAAAA";
			} else {
				adjustPlayerSay.text = str + "AAA";
			}

			playerSayText.text = str;
		} else {
			playerSayText.text = string.Empty;
		}

		var sequence = DOTween.Sequence();
		sequence.Append(nextButtonCanvasGroup.DOFade(1, 0.2f));
		sequence.OnComplete(()=> {
			SetNextButtonState(true);
		});
		
	}

	private void HideNextButton() {
		SetNextButtonState(false);
		nextButtonCanvasGroup.DOFade(0, 0.2f);
	}

	private void SetNextButtonState(bool canBeClick) {
		if (nextButton.interactable != canBeClick) {
			nextButton.interactable = canBeClick;
		}
	}
	
	private void OnNextButtonClick() {
		SetNextButtonState(false);
		// Closes when the chapter has no task text and every player reply has been used.
		if (chapterInfo.task.Length == 0 && PlayerSayIndex >= chapterInfo.playerSay.Count) {
			Close();
			return;
		}

		// With no player replies at all, each click flips isNewMission and reopens the card for
		// the other chapter.
		if (isPlayerSayNull) {
			isNewMission = !isNewMission;
			missionRectTransform.gameObject.SetActive(true);
			MissionInit();
			return;
		}

		// After the last reply both indexes reset to 0, speech hides and the card opens for the
		// current chapter.
		if (PlayerSayIndex >= chapterInfo.playerSay.Count) {
			PlayerSayIndex = 0;
			NPCSayIndex = 0;

			HideNextButton();
			HideNPCSay();
			
			isNewMission = true;
			missionRectTransform.gameObject.SetActive(true);
			MissionInit();
		} else {
			ShowNPCSay();
			HideNextButton();
		}
	}

	private void MissionInit() {
		int max = itemSprites.Length;
		// Chapter ids are treated as 1-based sprite indexes, and ids above the sprite count fall
		// back to 1: with 5 sprites, id 7 uses itemSprites[0].
		int curIdx = chapterInfo.id > max ? 1 : chapterInfo.id;

		int lastIdx = 1;
		if (lastChapterInfo != null) {
			lastIdx = lastChapterInfo.id > max ? 1 : lastChapterInfo.id;
		}

		if (isNewMission) {
			item.sprite = itemSprites[curIdx-1];
			title.text = chapterInfo.Name.ToUpper();
			introduce.text = chapterInfo.task;
			
		} else {
			item.sprite = itemSprites[lastIdx-1];
			title.text = lastChapterInfo.Name.ToUpper();
			introduce.text = lastChapterInfo.task;
		}

		MissionOpenAction();
	}

	private void MissionOpenAction() {
		// Resets alpha, scale and stamp each time so every opening replays the full pop-in.
		missionGroup.alpha = 0;
		missionRectTransform.localScale = Vector3.forward;
		stamp.gameObject.SetActive(false);
		stamp.rectTransform.localScale = new Vector3(3, 3, 3);

		tweener = DOTween.Sequence();
		tweener.Append(missionGroup.DOFade(1, 0.15f));
		tweener.Join(missionRectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
		if (!isNewMission) {
			// isNewMission is checked again when the callback runs, because it may have changed
			// since the sequence was built.
			tweener.AppendCallback(() => {
				if (!isNewMission) {
					stamp.gameObject.SetActive(true);
				}
			});
			// The stamp shrinks from 3x to 1x after the card has popped in.
			tweener.Append(stamp.transform.DOScale(1, 0.2f).SetEase(Ease.InQuad));
		}
		tweener.SetUpdate(true);
	}

	private void MissionCloseAction() {
		tweener = DOTween.Sequence();
		tweener.Append(missionGroup.DOFade(0, 0.1f));
		tweener.Join(missionRectTransform.DOScale(0, 0.15f));

		tweener.SetUpdate(true);
	}

	private void OnSubmitClicked() {
		SoundHelper.Button();
		if (isNewMission) {
			Close();
		} else {
			// The card shrinks and fades out while the next NPC line starts.
			MissionCloseAction();
			ShowNPCSay();
		}
	}
}
