/*
 * Runs one cross-challenge scene. It initializes the HUD, operating zone, display zone and guides,
 * subscribes to the shared dispatcher's game-state events, then loads the current level into those
 * views. GAME_IS_READY starts the HUD animation and hides the mask. GAME_WILL_FINISH shows the
 * mask and winds the zones down. GAME_DID_FINISH opens the win dialog, reports analytics and
 * records the win. Dispose removes the same three listeners.
 */
using Core;
using Core.Extensions;
using UnityEngine;
using Extensions;
using Core.Events;
using DG.Tweening;

namespace CrossChallenge
{
	public class GameController : SceneBaseController<SceneContext>
	{
		Story currentStory = Story.cross;
		[SerializeField]
		RectTransform mainPanel;
		[SerializeField]
		GameObject maskPanel;
		[SerializeField]
		OperatingZone _operatingZone;
		[SerializeField]
		DisplayZone _displayZone;
		[SerializeField]
		CrossChallengeHUD _hud;

		LevelProgressInfo _levelProgressInfo;
		/// <summary>
		/// Set in EnterLevel so the finish handlers report and record the level that was entered.
		/// </summary>
		int currentLevelOrder;

		public override void Initialize (SceneContext context)
		{
			base.Initialize (context);
			_hud.Initialize (currentStory);
			_operatingZone.Initialize (currentStory);
			_displayZone.Initialize(currentStory);
            GuideController.Instance.Initialize ();

			// The dispatcher calls listeners synchronously, so only listeners added before
			// EnterLevel receive events raised while the level is set up.
			RegEvents ();
			TriggerManager.Check (TriggerStage.WillEnterLevel);

			EnterLevel ();
		}
        int count = 0;
		void RegEvents ()
		{
			CrossReg.EventDispatcher.AddEventListener (CrossAppEventType.GAME_IS_READY, OnAllReady);
			CrossReg.EventDispatcher.AddEventListener (CrossAppEventType.GAME_WILL_FINISH, OnGameWillFinish);
			CrossReg.EventDispatcher.AddEventListener (CrossAppEventType.GAME_DID_FINISH, OnGameDidFinish);
		}

		public override void Dispose ()
		{
			// The dispatcher is static and its delegates hold this controller, so without
			// unregistering it would keep calling into a disposed scene.
			UnRegEvents ();
			_operatingZone.Deinitialize ();
			_displayZone.Deinitialize();
			_hud.Dispose ();
            GuideController.Instance.Deinitialize ();
			base.Dispose ();
		}

		void UnRegEvents ()
		{
			CrossReg.EventDispatcher.RemoveEventListener (CrossAppEventType.GAME_IS_READY, OnAllReady);
			CrossReg.EventDispatcher.RemoveEventListener (CrossAppEventType.GAME_WILL_FINISH, OnGameWillFinish);
			CrossReg.EventDispatcher.RemoveEventListener (CrossAppEventType.GAME_DID_FINISH, OnGameDidFinish);
		}

		void EnterLevel ()
		{
			// The level comes from saved progress rather than a parameter, so the order played is
			// whatever Win last stored.
			_levelProgressInfo = LevelProgressManager.GetProgressInfo();
			currentLevelOrder = _levelProgressInfo.Order;
			Reg.PlatformAPI.ReportEvent("cross", "enter", CrossGameData.GetLevelName(currentLevelOrder));

			CrossReg.EventDispatcher.DispatchEvent (CrossAppEventType.EnterLevel);

            _hud.SetData (_levelProgressInfo);
			_operatingZone.SetInfo (_levelProgressInfo, false);
			var dzLayout = new CrossDisplayZoneLayout (_levelProgressInfo);
			_displayZone.SetLayout (dzLayout);
		}
        protected void OnAllReady(CrossAppEvent evt)
        {
            _hud.StartAnimation(true);
			if (maskPanel != null)
			{
            	maskPanel.SetActive(false);
			}
            TriggerManager.Check(TriggerStage.DidEnterLevel);
        }

		void OnGameWillFinish (CrossAppEvent evt)
		{
			if (maskPanel != null)
			{
				maskPanel.SetActive(true);
			}
			TriggerManager.Check (TriggerStage.WillExitLevel);
			_operatingZone.OnGameWillFinish ();
			_displayZone.OnGameWillFinish ();
			_hud.StartAnimation(false);
			_operatingZone.Reset();
        }

		void OnGameDidFinish (CrossAppEvent evt)
		{
			TriggerManager.Check (TriggerStage.DidExitLevel);

            DialogManager.ShowDialog(DialogType.CrossChallengeWinDialog, new DialogContext("CrossChallenge"), DialogShowOption.STACK);

            OnGameOverAnaly();
			
			CrossGameData.Win (currentLevelOrder);
		}

		void OnGameOverAnaly() {
			// Joins the wrong count, hint count, GameData.CurrentLevel and diamond count with @,
			// for example 2@1@57@300.
			var eventValue = string.Format ("{0}@{1}@{2}@{3}", 
				UserBehaviour.Instance.GetWrongCount (currentLevelOrder, currentStory),
				UserBehaviour.Instance.GetUseHintCount(currentLevelOrder, currentStory),
				GameData.CurrentLevel,
				CurrencyManager.DiamondCount
			);
			Reg.PlatformAPI.ReportRealTimeEvent ("Level_finish_challenge", CrossGameData.GetLevelName (currentLevelOrder), eventValue);
			// Per-level counters are cleared only after they have been reported.
			UserBehaviour.Instance.Reset (currentStory);
		}

		/// <summary>
		/// Returns home and logs the back-key press.
		/// </summary>
		protected override void GoBack ()
		{
			SceneNavigator.GoHome(false);
			UserBehaviorUtil.TrackUserBehavior("cross", "back_key", true);
		}
	}
}
