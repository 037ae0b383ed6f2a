/*
 * Collects a feedback idea for a level along with the sender's email, then submits it through
 * FeedbackUtils. The email is prefilled from a saved preference; once it passes the empty and
 * format checks on submit, it is saved back under the same key. The idea text is sent only if it
 * has non-whitespace content and the level id is positive, but the dialog closes with a thank-you
 * toast either way.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewIdeaDialogContext : DialogContext
{
    public int LevelId { get; private set; }

    public NewIdeaDialogContext(int levelId, string from = null) : base(from)
    {
        LevelId = levelId;
    }
}

public class NewIdeaDialog : DialogBase<NewIdeaDialogContext>
{

    public override DialogType DialogType { get { return DialogType.NewIdeaDialog; } }

    [SerializeField] private InputField wordInputField;
    [SerializeField] private InputField nameInputField;

    [SerializeField] private Button submitButton;
    [SerializeField] private Button closeButton;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Restores the last email entered, stored with CPlayerPrefs under feedback_user_email.
        var mailAddress = CPlayerPrefs.GetString("feedback_user_email", null);
        if (!string.IsNullOrEmpty(mailAddress))
        {
            nameInputField.text = mailAddress;
        }

        submitButton.onClick.AddListener(OnSubmitClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        submitButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    void OnSubmitClicked()
    {
        SoundHelper.Button();

        var text = wordInputField.text;
        var email = nameInputField.text;

        // Both failures leave the dialog open with a toast, so the user can correct the field.
        if (string.IsNullOrEmpty(email))
        {
            Reg.PlatformAPI.ShowToast("Please input an email address.");
            return;
        }

        if (!IsValidEmail(email))
        {
            Reg.PlatformAPI.ShowToast("Email format is incorrect.");
            return;
        }

        // The email is saved before the text check, so it is remembered even when no idea is sent.
        CPlayerPrefs.SetString("feedback_user_email", email);
        CPlayerPrefs.Save();

        if (!IsInvalid(text))
        {
            var level = dialogContext.LevelId;
            if (level > 0)
            {
                FeedbackUtils.NewIdeaFeedbackj(level.ToString(), email, text);
            }
        }

        Close();
        Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
    }

    /// <summary>
    /// True for null, empty or whitespace-only text; Trim is reached only after the null check has
    /// passed.
    /// </summary>
    bool IsInvalid(string text)
    {
        return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim());
    }

	bool IsValidEmail(string email)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
	}

    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
    }
}
