/*
 * Lets the player rate with up to five stars, through a slider or UpdateRateStar events. The index
 * field holds the current rating from 0 to 5 and drives the star images. On WhereOrNotFirstClick,
 * five stars passes the same context to RateUsSubmitDialog. One to four stars resizes the panel
 * and reveals submit and no-thanks, and zero only logs. Submitting stores false under the context
 * Key and shows the FAQ.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Key names a preference that submitting sets to false; a null or empty key skips that write.
/// </summary>
public class RateUsDialogContext : DialogContext
{
    public string Key { get; private set; }

    public RateUsDialogContext(string key = null, MessageTracking from = null) : base(from)
    {
        Key = key;
    }
}

public class RateUsDialog : DialogBase<RateUsDialogContext>
{
    [SerializeField]
    private GameObject[] imageStar;
    [SerializeField]
    private Slider starSlider;
    [SerializeField]
    private Button submitButton;
    [SerializeField]
    private Button noThanksButton;
    [SerializeField]
    private Button closeButton;
    /// <summary>
    /// Current rating from 0 to 5. It starts at 0, so Initialize shows no stars.
    /// </summary>
    private int index;
    private string key;

    public override DialogType DialogType
    {
        get { return DialogType.RateUsDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        key = dialogContext.Key;

        UpdateRateStars();
        Reg.EventDispatcher.AddEventListener(AppEventType.UpdateRateStar, "OnUpdateRateStar", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.WhereOrNotFirstClick, "FirstUpClick", this);
        starSlider.onValueChanged.AddListener(OnStarSliderChangeValue);
        submitButton.onClick.AddListener(OnSubmitButtonClicked);
        noThanksButton.onClick.AddListener(OnNoThanksClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
        Reg.PlatformAPI.ReportEvent("rateus", "show", "");
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UpdateRateStar, "OnUpdateRateStar", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.WhereOrNotFirstClick, "FirstUpClick", this);
        starSlider.onValueChanged.RemoveAllListeners();
        submitButton.onClick.RemoveAllListeners();
        noThanksButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();

        // Reset after the base close, whichever button closed the dialog.
        Reg.ShouldNotShowIAPGuide =  false;
    }

    private void OnUpdateRateStar(AppEvent<int> evt)
    {
        index = evt.Data;
        UpdateRateStars();
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index, true);
    }

    private void OnStarSliderChangeValue(float value)
    {
        // Rounds value * 5 up: 0 gives 0, 0.41 gives ceil(2.05) = 3, and 1.0 gives 5.
        index = Mathf.CeilToInt(value * 5);
        UpdateRateStars();    
    }

    private void FirstUpClick(AppEvent evt){

        if (index == 5)
        {
            MessageTracking currentFrom = new MessageTracking();
            currentFrom.Name = "rateus";

            // RateUsDialogContext is a class, so SetFrom also changes this dialog's own context.
            // The Key travels with it to the submit dialog.
            RateUsDialogContext context = dialogContext;
            context.SetFrom(currentFrom);

            SoundHelper.DialogAppear();
            CloseRateUsDialog();
            Reg.PlatformAPI.ReportEvent("rateus", "5", "");
            DialogManager.ShowDialog(DialogType.RateUsSubmitDialog,context,DialogShowOption.STACK);

        }else if (index < 5 && index > 0){
            // Without a view rect, the method returns before logging.
            if(viewRectTransform==null){
                return;
            }
            // Only the height changes, to 917; the width is kept.
            viewRectTransform.sizeDelta = new Vector3(viewRectTransform.sizeDelta.x,917);
            noThanksButton.gameObject.SetActive(true);
            submitButton.gameObject.SetActive(true);
        }

        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index, true);
    }

    private void CloseRateUsDialog(){
        Close();
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close", true);
    }

    /// <summary>
    /// The callback of "x" button clicked.
    /// </summary>
    public void OnCloseClicked()
    {
        SoundHelper.Button();
        CloseRateUsDialog();
        Reg.PlatformAPI.ReportEvent("rateus", "close", "");
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");
    }

    /// <summary>
    /// The callback of "NO, thx" button clicked.
    /// </summary>
    public void OnNoThanksClicked()
    {
        SoundHelper.Button();
        CloseRateUsDialog();
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");
    }

    /// <summary>
    /// The callback of "submit" button clicked.
    /// </summary>
    public void OnSubmitButtonClicked()
    {
        SoundHelper.Button();
        RecordKey();
        Close();
        // After closing, the FAQ is shown and the chosen rating is reported by its number, for
        // example "3".
        Reg.PlatformAPI.ShowFaq(2);
        Reg.PlatformAPI.ReportEvent("rateus", index.ToString(), "");
        UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
    }

    private void UpdateRateStars()
    {
        if (imageStar == null)
        {
            return;
        }
        // The first index stars are shown and the rest hidden, so index 3 shows stars 0 to 2 and
        // hides 3 and 4. The second loop starts at 4, so imageStar needs at least five entries.
        for (int i = 0; i < index; i++)
        {
            GameObject star = imageStar[i];
            if (star != null)
            {
                star.SetActive(true);
            }
        }
        for (int i = 4; i >= index; i--)
        {
            GameObject star = imageStar[i];
            if (star != null)
            {
                star.SetActive(false);
            }
        }
    }

    private void RecordKey()
    {
        if(!string.IsNullOrEmpty(key)){            
            CPlayerPrefs.SetBool(key, false);
        }        
    }
}
