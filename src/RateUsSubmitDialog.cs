/*
 * Second rating step, which RateUsDialog opens on a five-star rating, asking the player to rate in
 * the store. It reuses RateUsDialogContext; submit sets its Key to false before calling RateUs.
 * Close reports "0" and no-thanks only logs, and neither touches the key.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RateUsSubmitDialog : DialogBase<RateUsDialogContext>
{

    [SerializeField] private Text descriptionText;
    [SerializeField] private Button submitButton;
    [SerializeField] private Button noThanksButton;
    [SerializeField] private Button closeButton;

    private string key;

    public override DialogType DialogType
    {
        get { return DialogType.RateUsSubmitDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        key = dialogContext.Key;
        // The text is fixed here, replacing whatever the prefab holds.
        descriptionText.text = "Rate 5 Stars in Google Play?";
        submitButton.onClick.AddListener(OnSubmitButtonClicked);
        noThanksButton.onClick.AddListener(OnNoThanksClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        submitButton.onClick.RemoveAllListeners();
        noThanksButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    /// <summary>
    /// The callback of "submit" button clicked.
    /// </summary>
    public void OnSubmitButtonClicked()
    {
        SoundHelper.Button();
        // The key is written before closing and calling RateUs, and the write is skipped when the
        // key is null or empty.
        RecordKey();
        Close();
        Reg.PlatformAPI.RateUs();
        Reg.PlatformAPI.ReportEvent("rateussubmit", "1", "");
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit", true);
        // Submit logs to four analytics paths, while close logs to three and no-thanks to one.
        RemoteAnalytics.LogRateUs();
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
    }

    /// <summary>
    /// The callback of "x" button clicked.
    /// </summary>
    public void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
        Reg.PlatformAPI.ReportEvent("rateussubmit", "0", "");
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");
    }

    /// <summary>
    /// The callback of "NO, thx" button clicked.
    /// </summary>
    public void OnNoThanksClicked()
    {
        SoundHelper.Button();
        // No-thanks leaves the key unset, so only submit records it.
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");
    }

    private void RecordKey()
    {
        if(!string.IsNullOrEmpty(key)){            
            CPlayerPrefs.SetBool(key, false);
        }        
    }
}
