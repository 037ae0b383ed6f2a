/*
 * Feedback form that joins the checked issue labels and the typed message and sends them with the
 * level id, then closes and shows a thank-you toast whether or not anything was sent.
 * FeedbackDialogContext carries the level id; labels come from each toggle's position in the list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackDialogContext : DialogContext
{
	public int LevelId { get; private set; }

	public FeedbackDialogContext(int levelId, string from = null)
		: base(from)
	{
		LevelId = levelId;
	}
}

public class FeedbackDialog : DialogBase<FeedbackDialogContext>
{
	[SerializeField]
	private InputField messageInputField;

	[SerializeField]
	private List<Toggle> tipsToggle;

	[SerializeField]
	private Button submitButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private ScrollRect scrollRect;

	public override DialogType DialogType => DialogType.FeedbackDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		submitButton.onClick.AddListener(OnSubmitClicked);
		closeButton.onClick.AddListener(OnCloseClicked);
		// Scrolls the content back to the top each time the dialog opens.
		RectTransform content = this.scrollRect.content;
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
	}

	protected override void WillClose()
	{
		submitButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	private void OnSubmitClicked()
	{
		SoundHelper.Button();
		StringBuilder stringBuilder = new StringBuilder();
		// Checked labels are joined in list order with no separator.
		foreach (Toggle item in tipsToggle)
		{
			if (item.isOn)
			{
				stringBuilder.Append(GetToggleValue(item));
			}
		}
		string text = messageInputField.text;
		// Whitespace-only text counts as empty.
		if (IsInvalid(text))
		{
			text = string.Empty;
		}
		// Sends only with at least one label or real text and a positive level id.
		if (stringBuilder.Length > 0 || !IsInvalid(text))
		{
			int levelId = dialogContext.LevelId;
			if (levelId > 0)
			{
				FeedbackUtils.Feedback(levelId.ToString(), stringBuilder.ToString(), text);
			}
		}
		Close();
		Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
	}

	private string GetToggleValue(Toggle toggle)
	{
		string result = "";
		// Label depends on the toggle's index; indexes past 8, or -1 for a toggle not in the list,
		// give an empty string.
		switch (tipsToggle.IndexOf(toggle))
		{
		case 0:
			result = "Need more levels";
			break;
		case 1:
			result = "Extra word doesn’t work";
			break;
		case 2:
			result = "The level is too hard";
			break;
		case 3:
			result = "Word is uncivilized";
			break;
		case 4:
			result = "Correct word not recognized";
			break;
		case 5:
			result = "Game Flashback/ crashing / stopped";
			break;
		case 6:
			result = "Game freezes/ stuck";
			break;
		case 7:
			result = "Props cannot be used";
			break;
		case 8:
			result = "Watching videos without rewards";
			break;
		}
		return result;
	}

	private bool IsInvalid(string text)
	{
		// The null check runs first so Trim is never called on null.
		return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
	}

	public void OnCloseClicked()
	{
		SoundHelper.Button();
		Close();
	}
}
