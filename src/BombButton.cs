/*
 * Tracks a recharging free bomb. Entering a level clears the free flag and hides the progress bar.
 * Each bomb click while the bomb is free reports its use, empties the fill image and tweens it
 * back to full over powerStorageCycle seconds. When the tween finishes, the static flag is set
 * again. Listeners are added in Start and removed in OnDestroy.
 */
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class BombButton : MonoBehaviour
{
	[SerializeField]
	private Image freeBombProgressBar;

	[SerializeField]
	private Image freeBombProgress;

	[SerializeField]
	private float powerStorageCycle = 30f;

	[SerializeField]
	private Text freeBombText;

	[SerializeField]
	private Text bombCountText;

	/// <summary>
	/// Static, so every BombButton shares one recharge tween, and a click on any of them kills the
	/// one already running.
	/// </summary>
	private static Sequence sequence;

	/// <summary>
	/// In this class it is cleared on each EnterLevel and set true when a recharge tween completes.
	/// </summary>
	public static bool bl_isFree;

	private void Awake()
	{
	}

	private void Start()
	{
		this.Initialize();
	}

	public void Initialize()
	{
		// The dispatcher binds handlers by method name, so these strings must match the private
		// methods below.
		Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
		Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClick", this, false);
	}

	private void OnDestroy()
	{
		Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
		Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClick", this, false);
		if (null != sequence)
		{
			sequence.Kill(false);
		}
	}

	private void OnEnterLevel(AppEvent evt)
	{
		BombButton.bl_isFree = false;
		this.freeBombProgressBar.gameObject.SetActive(false);
		this.ChangeBombState();
	}

	private void OnBombClick(AppEvent evt)
	{
		if (BombButton.bl_isFree)
		{
			JSONObject value_param = new JSONObject();
			string levelName = GameData.GetLevelName(GameData.CurrentLevel);
			value_param.Add("level_name", levelName);
			FirebaseAnalyticsUtil.SendEvent("use_free_bomb", value_param.ToString());
			Reg.PlatformAPI.ReportEvent("bomb_test", "use_free_bomb", GameData.GetLevelName(GameData.CurrentLevel));
			// Kill(false) stops the old recharge without running its OnComplete, so the flag is
			// not set early.
			if (null != sequence)
			{
				sequence.Kill(false);
			}
			this.freeBombProgress.fillAmount = 0f;
			sequence = DOTween.Sequence();
			// The linear ease fills the bar evenly; with a 30 second cycle it is half full after
			// 15 seconds.
			sequence.Append(DOTween.To(() => this.freeBombProgress.fillAmount, delegate(float x)
			{
				this.freeBombProgress.fillAmount = x;
			}, 1f, this.powerStorageCycle).SetEase(Ease.Linear).OnComplete(delegate
			{
				JSONObject rechargeParam = new JSONObject();
				rechargeParam.Add("level_name", GameData.GetLevelName(GameData.CurrentLevel));
				FirebaseAnalyticsUtil.SendEvent("get_free_bomb_onlevel", rechargeParam.ToString());
				Reg.PlatformAPI.ReportEvent("bomb_test", "get_free_bomb_onlevel", GameData.GetLevelName(GameData.CurrentLevel));
				BombButton.bl_isFree = true;
			}));
		}
	}

	private void ChangeBombState()
	{
	}
}
