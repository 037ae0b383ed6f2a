/*
 * Wires the buttons of the cross challenge level screen to sounds, dialogs, shuffle and hint
 * events, and analytics reports. Initialize must run first: it stores the story, derives the page
 * name used by every analytics report, subscribes to the extra-reward event and adds the click
 * listeners, and Dispose removes these again. SetData supplies the level progress, whose Order is
 * shown as the mission text and is read again when the hint button is clicked. The extra button is
 * optional, and each place that uses it checks it for null first.
 */
using Core;
using Core.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge
{
	public class CrossChallengeHUD : MonoBehaviour
	{
		public RectTransform navBarTransform;
		public RectTransform bottomTransform;
		
		[SerializeField]
		private Button pauseButton;
		[SerializeField]
		private Button extraButton;
		[SerializeField]
		private Button shuffleButton;
		[SerializeField]
		private Button hintButton;
		[SerializeField]
		private Button shopButton;

		[SerializeField] private Text missionText;
		[SerializeField] private Image topPanelCoinIconImage;
		[SerializeField] private HintWarnAnimation hintWarnAnimation;
		[SerializeField] private ParticleSystem BombAnimPrefab;
		[SerializeField] private GameObject specialOfferEntry;

		private LevelProgressInfo levelProgressInfo;
		private Sequence tweener;
		private string currentPageName;

		private Story currentStory;

		public void Initialize(Story story)
		{
			currentStory = story;
			currentPageName = PageName.GetPageNameByStory(currentStory);

			// The handler is given by name as a string; Dispose must pass the same arguments for
			// the listener to be removed.
			Reg.EventDispatcher.AddEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this, false);

			pauseButton.onClick.AddListener(OnPauseClicked);
			if (null != extraButton)
				extraButton.onClick.AddListener(OnExtraClicked);
			shopButton.onClick.AddListener(OnShopClicked);
			shuffleButton.onClick.AddListener(OnShuffleClicked);
			hintButton.onClick.AddListener(OnHintClicked);
		}
		
		public void Dispose()
		{
			tweener.Kill();
			tweener = null;
			
			Reg.EventDispatcher.RemoveEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this, false);
			
			pauseButton.onClick.RemoveAllListeners();
			if (null != extraButton)
				extraButton.onClick.RemoveAllListeners();
			shopButton.onClick.RemoveAllListeners();
			shuffleButton.onClick.RemoveAllListeners();
			hintButton.onClick.RemoveAllListeners();

			levelProgressInfo = null;
		}

		/// <summary>
		/// Also rechecks the extra-words button and makes shuffle and hint active, so a later
		/// StartAnimation, which skips inactive objects, will animate them.
		/// </summary>
		public void SetData(LevelProgressInfo progressInfo)
		{
			levelProgressInfo = progressInfo;
			var stage = levelProgressInfo.Order;

			if (null != missionText)
			{
				missionText.text = $"{stage}";
			}

			CheckExtraWords();

			shuffleButton.gameObject.SetActive(true);
			hintButton.gameObject.SetActive(true);
		}

		private void CheckExtraWords()
		{
			// Only an active extra button is checked; its ExtraButtonAnim decides whether a reward
			// can be collected, and the collect animation is played or stopped to match.
			if (null != extraButton && extraButton.gameObject.activeSelf)
			{
				var extraWordsAnim = extraButton.GetComponent<ExtraButtonAnim>();
				if (extraWordsAnim.CheckProgress())
				{
					extraWordsAnim.PlayCollectRewardAnim();
				}
				else
				{
					extraWordsAnim.StopCollectRewardAnim();
				}
			}
		}

		/// <summary>
		/// Reached through the name registered in Initialize, so the reward state is rechecked
		/// after each collect.
		/// </summary>
		private void OnExtraRewardCollected(AppEvent evt)
		{
			CheckExtraWords();
		}

		/// <summary>
		/// True shows the shuffle and hint buttons through their MoveAnimation and false dismisses
		/// them; the hint shake timer is reset either way.
		/// </summary>
		public void StartAnimation(bool isEnter)
		{
			DoAnimWith(shuffleButton.gameObject, isEnter);
			DoAnimWith(hintButton.gameObject, isEnter);

			ResetHintShakeAnim();
		}
		
		/// <summary>
		/// Objects that are inactive or have no MoveAnimation are left untouched.
		/// </summary>
		private void DoAnimWith(GameObject go, bool isEnter)
		{
			if (go.activeSelf)
			{
				var move = go.GetComponent<MoveAnimation>();
				if (null != move)
				{
					if (isEnter)
						move.Show();
					else
						move.Dismiss(null);	
				}
			}
		}

		private void OnPauseClicked()
		{
			SoundHelper.Button();
			SceneNavigator.GoHome(false, TransitionType.Blind, null);
		}

		private void OnExtraClicked()
		{
			SoundHelper.Button();
			DialogManager.ShowDialog(DialogType.ExtraWordsDialog, new DialogContext("cross"), DialogShowOption.STACK);
			SendAnalytics("clickextra");
		}
		
		private void OnShopClicked()
		{
			SoundHelper.Button();
			var context = new DialogContext("cross");
			
			DialogManager.ShowDialog(DialogType.ShopDialog, context, DialogShowOption.STACK);
			SendAnalytics("coin_shop");
			
			FirebaseAnalyticsUtil.recordUserBehavior($"Play_head_coins");
		}

		private void OnShuffleClicked()
		{
			SoundHelper.Shuffle();
			CrossReg.EventDispatcher.DispatchEvent(Core.Events.CrossAppEventType.REQUEST_SHUFFLE);
			SendAnalytics("shuffle");
		}

		private void OnHintClicked()
		{
			CrossReg.EventDispatcher.DispatchEvent(Core.Events.CrossAppEventType.SHOW_HINT);
			// Unlike the other buttons no click sound is played here; the behaviour name embeds
			// the hint-use count for this level order and story, so levelProgressInfo must already
			// be set.
			FirebaseAnalyticsUtil.recordUserBehavior($"Play_hint_{UserBehaviour.Instance.GetUseHintCount(levelProgressInfo.Order, currentStory)}");
		}

		/// <summary>
		/// Reports to the platform and to the behaviour tracker; the tracker name joins event and
		/// param with an underscore, so an empty param gives e.g. "shuffle_". The last flag is true
		/// only for the stickman story.
		/// </summary>
		private void SendAnalytics(string eventName, string param = "")
		{
			Reg.PlatformAPI.ReportEvent(currentPageName, eventName, param);
			UserBehaviorUtil.TrackUserBehavior(currentPageName, eventName + "_" + param, currentStory == Story.stickman);
		}
		
		public Vector3 GetHintButtonPosition()
		{
			// World-space position, not the anchored UI position.
			return hintButton.transform.position;
		}

		public void ResetHintShakeAnim()
		{
			hintWarnAnimation.ResetCurrentTime();
		}

		public Vector3 GetCoinImagePosition()
		{
			return topPanelCoinIconImage.transform.position;
		}

		public void ShowCollectExtraAnim(string word)
		{
			// Does nothing when no extra button is assigned; null is passed as the completion
			// callback.
			if (extraButton != null)
			{
				extraButton.GetComponent<ExtraButtonAnim>().PlayCollectWordAnim(word, null);
			}
		}
	}
}
