/*
 * Runs the seven-day diamond streak screen for the cross challenge: it works out today's streak
 * day from stored prefs, marks the reward images, grants that day's diamonds, and keeps the
 * Continue button locked until the next local midnight after the last claim. Initialize reads the
 * context's reward flag, then InitReward either goes straight to CheckTime (when the image row is
 * missing or not seven long) or to ReadData, which picks the day and calls AddCoins. AddCoins
 * queues diamonds in willAddAmount and, after a 0.5 s delay, ClaimReward stores the new streak and
 * grants them before CheckTime starts the countdown. If the dialog closes first, WillClose grants
 * the queued amount without animation, and Update ticks the countdown each frame.
 */
using System;
using CrossChallenge;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrossChallengeRewardDialog : DialogBase<CrossChallengeRewardContext>
{
	[SerializeField]
	private Button homeBtn;

	[SerializeField]
	private Button continueBtn;

	[SerializeField]
	private Button ShopBtn;

	[SerializeField]
	private Image[] rewardImages;

	[SerializeField]
	private Sprite overImageSprite;

	[SerializeField]
	private Sprite processingImageSprite;

	[SerializeField]
	private Text sevenDayText;

	[SerializeField]
	private Text continueText;

	/// <summary>
	/// Length of the streak cycle; rewardImages must hold exactly this many entries for the streak
	/// to be shown and rewarded.
	/// </summary>
	private readonly int totalDays = 7;

	/// <summary>
	/// Diamonds queued but not yet granted; both grant paths zero it before granting, so the amount
	/// is paid once.
	/// </summary>
	private int willAddAmount;

	private bool isCountingDown;

	/// <summary>
	/// Seconds left before Continue unlocks, truncated to whole seconds when set.
	/// </summary>
	private float remainingTime;

	/// <summary>
	/// Starts from the context flag; ReadData clears it when the last claim was today, so no second
	/// reward is paid.
	/// </summary>
	private bool isReward;

	public override DialogType DialogType => DialogType.CrossChallengeRewardDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		isReward = dialogContext.IsReward;
		continueBtn.gameObject.SetActive(value: false);
		InitReward();
		InitialButton();
	}

	private void InitialButton()
	{
		homeBtn.onClick.AddListener(OnHomeClick);
		continueBtn.onClick.AddListener(OnContinueClick);
		ShopBtn.onClick.AddListener(OnShopClick);
	}

	protected override void WillClose()
	{
		RemoveAllButtonHandlers();
		isCountingDown = false;
		// Covers a close before the 0.5 s delay in AddCoins ends; zeroing first makes the pending
		// tween callback skip its grant.
		if (willAddAmount > 0)
		{
			int count = willAddAmount;
			willAddAmount = 0;
			ClaimReward(count);
		}
		base.WillClose();
	}

	private void RemoveAllButtonHandlers()
	{
		homeBtn.onClick.RemoveAllListeners();
		continueBtn.onClick.RemoveAllListeners();
		ShopBtn.onClick.RemoveAllListeners();
	}

	private void OnHomeClick()
	{
		SoundHelper.Button();
		SceneNavigator.GoHome(false, TransitionType.None, null);
	}

	private void OnContinueClick()
	{
		SoundHelper.Button();
		SceneNavigator.GoCrossChallenge(TransitionType.Blind, null);
		string value = $"{GameData.CurrentLevel}@{CurrencyManager.DiamondCount}@{LevelProgressManager.GetCurrentLevel()}";
		Reg.PlatformAPI.ReportEvent("cross", "continue", value);
	}

	private void OnShopClick()
	{
		SoundHelper.Button();
		DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("ChallengeReward"), DialogShowOption.STACK);
	}

	public override void OnEscapeClose()
	{
		base.OnEscapeClose();
		SceneNavigator.GoHome(false, TransitionType.Blind, null);
	}

	private void InitReward()
	{
		// With no usable image row only the countdown runs and no diamonds are granted.
		if (CollectionHelper.IsNullOrEmpty(rewardImages) || totalDays != rewardImages.Length)
		{
			CheckTime();
		}
		else
		{
			ReadData();
		}
	}

	private void CheckTime()
	{
		DateTime lastTime = CPlayerPrefs.GetDateTime("last_cross_challenge_time", null);
		// At least one calendar day since the last claim means Continue is available at once.
		if (TimeUtil.CalculateDays(DateTime.Now, lastTime) >= 1)
		{
			remainingTime = 0f;
			isCountingDown = false;
			continueBtn.interactable = true;
		}
		else
		{
			// Midnight after the last claim; for a claim at 15:00 the wait runs to 00:00 the
			// following day.
			DateTime nextDay = lastTime.AddDays(1.0);
			DateTime nextMidnight = new DateTime(nextDay.Year, nextDay.Month, nextDay.Day);
			// If the clock reads earlier than the stored claim time, the wait is measured from the
			// claim time instead of from now.
			TimeSpan timeSpan = ((!(DateTime.Now < lastTime)) ? (nextMidnight - DateTime.Now) : (nextMidnight - lastTime));
			remainingTime = (int)timeSpan.TotalSeconds;
			isCountingDown = remainingTime > 0f;
		}
		continueBtn.gameObject.SetActive(value: true);
		if (remainingTime > 0f)
		{
			// Formats seconds as HH:MM:SS, e.g. 3725 s gives 01:02:05; hours wrap at 24.
			continueText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(remainingTime / 60f / 60f % 24f), (int)(remainingTime / 60f % 60f), (int)(remainingTime % 60f));
			continueBtn.interactable = false;
		}
		else
		{
			continueText.text = "Continue";
			continueBtn.interactable = true;
		}
	}

	private void Update()
	{
		// Counts down by frame time; once it reaches zero the label switches to Continue and the
		// button unlocks, then counting stops.
		if (!isCountingDown)
		{
			return;
		}
		if (remainingTime > 0f)
		{
			remainingTime -= Time.deltaTime;
			continueText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(remainingTime / 60f / 60f % 24f), (int)(remainingTime / 60f % 60f), (int)(remainingTime % 60f));
			return;
		}
		isCountingDown = false;
		continueText.text = "Continue";
		continueBtn.interactable = true;
	}

	private void ReadData()
	{
		DateTime lastTime = CPlayerPrefs.GetDateTime("last_cross_challenge_time", DateTime.MinValue);
		int dayNum = CPlayerPrefs.GetInt("cross_challenge_continuous_win", 1);
		long days = TimeUtil.CalculateDays(DateTime.Now, lastTime);
		// A gap of more than a day restarts the streak, exactly one day advances it, and a
		// same-day visit keeps the day but pays nothing.
		if (days > 1)
		{
			dayNum = 1;
		}
		else if (days == 1)
		{
			dayNum++;
		}
		else
		{
			isReward = false;
		}
		if (dayNum > totalDays)
		{
			// Wraps the day into 1..7: 8 becomes (7 % 7) + 1 = 1, and 9 becomes 2.
			dayNum = (dayNum - 1) % totalDays + 1;
		}
		// The first dayNum images get the reached sprite, the rest the pending one.
		for (int i = 0; i < rewardImages.Length; i++)
		{
			if (i < dayNum)
			{
				ChangeRewardBtnState(i);
			}
			else
			{
				ChangeRewardBtnState(i, over: false);
			}
		}
		// Only the seventh day reveals its 300 diamond value.
		sevenDayText.text = ((dayNum == totalDays) ? "300" : "???");
		if (isReward)
		{
			AddCoins(dayNum);
		}
		else
		{
			AddCoins(0);
		}
	}

	private void AddCoins(int value)
	{
		// Maps streak day 1..7 to 60, 70, 80, 100, 140, 180 or 300 diamonds; any other value
		// grants nothing.
		int coins = 60;
		switch (value)
		{
		case 1:
			coins = 60;
			break;
		case 2:
			coins = 70;
			break;
		case 3:
			coins = 80;
			break;
		case 4:
			coins = 100;
			break;
		case 5:
			coins = 140;
			break;
		case 6:
			coins = 180;
			break;
		case 7:
			coins = 300;
			break;
		}
		if (value >= 1 && value <= totalDays)
		{
			willAddAmount += coins;
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval(0.5f);
			// Checks willAddAmount again because WillClose may already have granted and zeroed it
			// during the delay.
			sequence.OnComplete(delegate
			{
				if (willAddAmount > 0)
				{
					int count = willAddAmount;
					willAddAmount = 0;
					ClaimReward(count, animated: true);
					CheckTime();
				}
			});
		}
		else
		{
			// No reward today: clear any queue and go straight to the countdown.
			willAddAmount = 0;
			CheckTime();
		}
	}

	private void ClaimReward(int amount, bool animated = false)
	{
		// Recomputes the streak from prefs the same way ReadData does, so the stored state matches
		// what was shown.
		DateTime dateTime = CPlayerPrefs.GetDateTime("last_cross_challenge_time", DateTime.MinValue);
		int dayNum = CPlayerPrefs.GetInt("cross_challenge_continuous_win", 1);
		bool changed = false;
		long days = TimeUtil.CalculateDays(DateTime.Now, dateTime);
		if (days > 1)
		{
			dateTime = DateTime.Now;
			dayNum = 1;
			changed = true;
		}
		else if (days == 1)
		{
			dateTime = DateTime.Now;
			// After day 7 the stored streak restarts at 1, matching the wrap shown in ReadData.
			if (dayNum >= totalDays)
			{
				dayNum = 1;
			}
			else
			{
				dayNum++;
			}
			changed = true;
		}
		// Prefs are written only when a new day began, so a same-day grant leaves the stored time
		// and streak unchanged.
		if (changed)
		{
			CPlayerPrefs.SetDateTime("last_cross_challenge_time", dateTime);
			CPlayerPrefs.SetInt("cross_challenge_continuous_win", dayNum);
			CPlayerPrefs.Save();
		}
		// The animated path shows the diamond-adding dialog; the close path adds to the balance
		// directly.
		if (animated)
		{
			AddDiamondsDialog.AddDiamonds(amount, null);
		}
		else
		{
			CurrencyManager.AddDiamond(amount);
		}
	}

	private void ChangeRewardBtnState(int rewardBtnIndex, bool over = true)
	{
		// True shows the reached sprite, false the pending one.
		if (over)
		{
			rewardImages[rewardBtnIndex].sprite = overImageSprite;
		}
		else
		{
			rewardImages[rewardBtnIndex].sprite = processingImageSprite;
		}
	}
}
