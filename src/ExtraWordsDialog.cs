/*
 * Shows the extra words found in the current level as boxes, plus progress toward the extra-word
 * bonus. When the unrewarded count reaches the threshold, the collect button spends that many
 * words for a diamond reward and closes; otherwise it just reports and closes. SetData reads all
 * counts from the manager and rebuilds the word boxes, so it can be called again to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordsDialog : DialogBase<DialogContext>
{
	[SerializeField]
	private RectTransform wordsContinaer;

	[SerializeField]
	private Button collectButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private ProgressBar progress;

	[SerializeField]
	private Text progressText;

	[SerializeField]
	private Text rewardCountText;

	[SerializeField]
	private Text collectButtonText;

	[SerializeField]
	private ExtraWordBox boxPrefab;

	/// <summary>
	/// Word boxes built by UpdateBoxes, destroyed and rebuilt on each refresh.
	/// </summary>
	private List<ExtraWordBox> boxes;

	/// <summary>
	/// True when enough unrewarded words exist to claim the bonus.
	/// </summary>
	private bool collectable;

	private int allRewardedNumber;

	private int rewardCoins;

	/// <summary>
	/// Stops a second grant from the same dialog.
	/// </summary>
	private bool isCollected;

	public override DialogType DialogType => DialogType.ExtraWordsDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		InitialButton();
		boxes = new List<ExtraWordBox>();
		SetData();
	}

	private void InitialButton()
	{
		collectButton.onClick.AddListener(OnCollectCliked);
		closeButton.onClick.AddListener(OnCloseClick);
	}

	public void SetData()
	{
		int allUnRewardedExtraWordsCount = ExtraWordsManager.GetAllUnRewardedExtraWordsCount();
		allRewardedNumber = ExtraWordsManager.GetCanRewardCount();
		rewardCoins = ExtraWordsManager.GetExtraWordBonus();
		// Collectable once the count reaches the threshold, e.g. 7 of 5 fills the bar; 3 of 5
		// gives 0.6.
		collectable = allUnRewardedExtraWordsCount >= allRewardedNumber;
		if (collectable)
		{
			progress.value = 1f;
		}
		else
		{
			// Reached only when the count is below the threshold, so a zero threshold with a
			// non-negative count never gets here.
			progress.value = (float)allUnRewardedExtraWordsCount / allRewardedNumber;
		}
		rewardCountText.text = rewardCoins.ToString();
		progressText.text = $"{allUnRewardedExtraWordsCount}/{allRewardedNumber}";
		collectButtonText.text = (collectable ? "COLLECT" : "CLOSE");
		List<string> unleashedExtraWords = ExtraWordsManager.GetUnleashedExtraWords(GameData.CurrentLevel);
		UpdateBoxes(unleashedExtraWords);
	}

	protected override void WillClose()
	{
		RemoveAllButtonHandlers();
		base.WillClose();
	}

	private void RemoveAllButtonHandlers()
	{
		collectButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();
	}

	private void OnCollectCliked()
	{
		SoundHelper.Button();
		if (collectable)
		{
			if (!isCollected)
			{
				// Diamonds and the collected event follow only a successful receive; the reward
				// report and close happen either way.
				if (ExtraWordsManager.ReceiveExtraWords(allRewardedNumber))
				{
					AddDiamondsDialog.AddDiamonds(rewardCoins);
					isCollected = true;
					Reg.EventDispatcher.DispatchEvent(AppEventType.ExtraRewardCollected);
				}
				Reg.PlatformAPI.ReportEvent("extra_panel", "reward", "");
			}
			else
			{
				// A repeat click after collecting returns without granting, reporting or closing.
				return;
			}
		}
		else
		{
			Reg.PlatformAPI.ReportEvent("extra_panel", "close", "");
		}
		Close();
	}

	private void OnCloseClick()
	{
		SoundHelper.Button();
		Close();
	}

	private void UpdateBoxes(List<string> words)
	{
		// A null or empty list leaves the existing boxes untouched.
		if (words != null && words.Count != 0)
		{
			if (boxes != null)
			{
				// Old boxes are destroyed before rebuilding so repeated SetData calls do not stack
				// duplicates.
				for (int i = boxes.Count - 1; i >= 0; i--)
				{
					Object.Destroy(boxes[i].gameObject);
				}
				boxes.Clear();
			}
			boxes = boxes ?? new List<ExtraWordBox>();
			foreach (string word in words)
			{
				ExtraWordBox extraWordBox = Object.Instantiate(boxPrefab);
				// Keeps the prefab's local layout inside the container.
				extraWordBox.transform.SetParent(wordsContinaer, worldPositionStays: false);
				extraWordBox.UpdateStr(word);
				extraWordBox.gameObject.SetActive(value: true);
				boxes.Add(extraWordBox);
			}
		}
	}
}
