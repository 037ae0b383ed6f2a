/*
 * Shows the seven-day login reward strip and pays the day's reward on Awake. Init requires exactly
 * seven images. RewardData.ReadData then advances the stored streak and returns the day to pay.
 * AddCoins turns that day into diamonds, and the strip marks every day below the saved progress as
 * collected.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChallengRewardArea : MonoBehaviour
{
	[SerializeField]
	private Image[] rewardImages;

	[SerializeField]
	private Sprite overImageSprite;

	[SerializeField]
	private Sprite processingImageSprite;

	[SerializeField]
	private Text sevenDayText;

	public RewardData rewardData;

	private void Awake()
	{
		this.Init();
	}

	private void Init()
	{
		if (CollectionHelper.IsNullOrEmpty<Image>(this.rewardImages))
		{
			// Logs an error and leaves the strip untouched when no images are assigned.
			Debug.LogError("每日奖励按钮为空");
			return;
		}
		if (7 != this.rewardImages.Length)
		{
			Debug.LogError("每日奖励按钮数不匹配");
			return;
		}
		this.ReadData();
	}

	private void ReadData()
	{
		RewardData rewardData = new RewardData();
		this.rewardData = rewardData;
		int day = rewardData.ReadData();
		// day is 1 to 7 for a day to pay and 0 or -1 otherwise; AddCoins pays nothing outside 1 to
		// 7.
		this.AddCoins(day);
		for (int i = 0; i < this.rewardImages.Length; i++)
		{
			// Progress is the saved streak day, so on day 4 images 0 to 3 show as collected.
			if (i < rewardData.progress)
			{
				this.ChangeRewardBtnState(i, true);
			}
			else
			{
				this.ChangeRewardBtnState(i, false);
			}
		}
		this.UpdateSevenDayText();
	}

	private void UpdateSevenDayText()
	{
		if (this.rewardData == null)
		{
			return;
		}
		// Shows the day-7 payout only once the streak has reached day 7.
		this.sevenDayText.text = ((this.rewardData.progress != 7) ? "???" : "300");
	}

	private void AddCoins(int value)
	{
		// Days 1 to 7 pay 60, 70, 80, 100, 140, 180 and 300; day 4 gives 100.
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
		if (value >= 1 && value <= 7)
		{
			// The grant waits 0.5 s before opening AddDiamondsDialog.
			DOTween.Sequence().AppendInterval(0.5f).OnComplete(delegate
			{
				AddDiamondsDialog.AddDiamonds(coins, null);
			});
		}
	}

	private void ChangeRewardBtnState(int rewardBtnIndex, bool over)
	{
		if (over)
		{
			this.rewardImages[rewardBtnIndex].sprite = this.overImageSprite;
		}
		else
		{
			this.rewardImages[rewardBtnIndex].sprite = this.processingImageSprite;
		}
	}
}
