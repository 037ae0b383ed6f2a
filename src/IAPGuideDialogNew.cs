/*
 * Defines the context and dialog for a timed in-app purchase offer. Initialize copies the offer's
 * price, multiplier, credits, hints and title into the texts. It also wires the buttons and the
 * payment-success listener and records the show with analytics and the purchase strategy, and
 * Dispose undoes the wiring. Both pay buttons start payment for the same unit. A success event
 * with a matching SKU hides the floating offer, resets the offer end time and closes the dialog.
 * FixedUpdate keeps the countdown text current while the offer window is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class IAPGuideDialogNewContext:DialogContext{
    public Scences Scenes { get; private set; }
    public PayableUnit PayableUnit { get; private set; }
    public bool IsGuide {get;private set;} = false;
    /// <summary>
    /// The base context gets a null tracking source, and isGuide defaults to false.
    /// </summary>
    public IAPGuideDialogNewContext(Scences scene, PayableUnit payableUnit, bool isGuide = false) : base((MessageTracking)null)
    {
        Scenes = scene;
        this.PayableUnit = payableUnit;
        IsGuide = isGuide;
    }
}
public class IAPGuideDialogNew : DialogBase<IAPGuideDialogNewContext>
{

    [SerializeField]
    Text beginGuideSubText;

    [SerializeField]
    Text timeText;

    [SerializeField]
    Text coinCntText;

    [SerializeField]
    Text hintCntText;

    [SerializeField]
    Text priceText;
    
    [SerializeField]
    Text offText;

    [SerializeField]
    Button continueButton;

    [SerializeField]
    Button clickButton;

    [SerializeField]
    Button closeButton;

    [SerializeField]
    GameObject hintContainer;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.IAPGuideDialogNew;
        }
    }

    PayableUnit payableUnit;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        payableUnit = dialogContext.PayableUnit;
        // An offer without a SKU asks the dialog to close.
        if (string.IsNullOrEmpty(payableUnit.Sku))
        {
            Close();
        }
        continueButton.onClick.AddListener(OnPayClicked);
        clickButton.onClick.AddListener(OnPayClicked);
        closeButton.onClick.AddListener(OnCloseClicked);

        priceText.text = string.Format("${0}", payableUnit.Price);

        // A multiplier of zero or less shows as 150X; an Off of 200 shows as 200X.
        offText.text = string.Format("{0}X", payableUnit.Off <= 0?150:payableUnit.Off);
        coinCntText.text = string.Format("{0}",payableUnit.Credits);
        // The hint row appears only when the offer includes hints. With no title, the subtitle
        // keeps its existing text.
        if(payableUnit.Hints>0){
            hintContainer.SetActive(true);
            hintCntText.text = string.Format("{0}",payableUnit.Hints);
        }else{
            hintContainer.SetActive(false);
        }
        if(!string.IsNullOrEmpty(payableUnit.Title)){
            beginGuideSubText.text = payableUnit.Title;
        }
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this);


        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_dialog_show_"+payableUnit.Sku);
        IapStrategy.RecordHillShow();
        UserStrategy.RecordIAPGuideShowTimes();
        UserStrategy.RecordLastIAPGuideShowLevel(GameData.CurrentLevel);
        IapStrategy.SetCurrentGuideIap(payableUnit);

        // Only guide-triggered openings add to the trigger count.
        if(dialogContext.IsGuide){
            IapStrategy.RecordIAPGuideTriggerTimes();
        }
    }

    public override void Dispose()
    {
        continueButton.onClick.RemoveAllListeners();
        clickButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this);
    }
    private void OnPayClicked()
    {
        var source = GetSource();

        MonoSingleton<PaymentController>.Instance.GotoPayment(payableUnit);
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_purchase_" + payableUnit.Sku);
        IapEvent.LogGuidePurchase();
        // Logs the purchase with the offer's credits and a label made of the price and SKU joined
        // by @.
        FirebaseAnalyticsUtil.LogPurchase("purchase_click", payableUnit.Credits, source, payableUnit.Price + "@" + payableUnit.Sku);
    }

    private string GetSource()
    {
        return "";
    }

    private void OnCloseClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("iap_guide_close");
        IapEvent.LogGuideDialogClose();
    }

    private void FixedUpdate()
    {

        // Runs on each physics step. While the offer window lasts, the countdown is refreshed;
        // once it ends, the hide event is dispatched on every following step.
        if (IapStrategy.IsInIAPGuideShowTime())
        {
            timeText.text = IapStrategy.GetIAPGuideTimeLeft();
        }
        else
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.HIDE_FLOAT_IAP_GUIDE);
        }
    }

    private void OnPaymentSucceed(AppEvent<PayableUnit, string> evt)
    {
        if (evt == null)
        {
            return;
        }
        // Payments for other SKUs are ignored, so only buying this offer closes the dialog.
        if (string.Equals(evt.First.Sku, payableUnit.Sku))
        {
            IapEvent.LogGuidePurchaseSuccesss();
            Reg.EventDispatcher.DispatchEvent(AppEventType.HIDE_FLOAT_IAP_GUIDE);
            IapStrategy.ResetIAPGuideEndTime();
            Close();
        }
    }
}
