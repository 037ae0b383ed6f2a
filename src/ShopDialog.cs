/*
 * Builds the store list from the strategy's ordered purchase units. Each unit becomes a package
 * row, a VIP row or a plain buy row, and prices fetched from the store are used only when every
 * unit has one. Rows pass purchases to the payment controller. Payment-success events hide the
 * ad-removal or beginner row and turn off the free-coins offer on close, and a show-all event
 * reveals rows that started hidden. Initialize must load the units before building rows. OnDestroy
 * unhooks the listeners, reports how long the store stayed open and disposes the buy rows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : DialogBase<ShopDialogContext>
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Button closeButton;
    [SerializeField] private ShopBuyItem shopBuyItemPrefab;
    [SerializeField] private ShopVIPItem shopVipItemPrefab;
    [SerializeField] private ShopPackageItem shopPackageItemPrefab;
    [SerializeField] private ShopAddMoreItem addMoreItemPrefab;
    [SerializeField] private ShopNeedCoinsItem needCoinsTextPrefab;
    [SerializeField] private NewIdeaItem newIdeaItemPrefb;
    [SerializeField] private Text rewardDiamondsText;
    [SerializeField] private GameObject target;
    [SerializeField] private Image flyDiamondsImage;

    [SerializeField] protected RectTransform removeAdGroup;
    [SerializeField] protected Button RemoveAdButton;
    [SerializeField] protected VerticalLayoutGroup verticalLayoutGroup;

    private float gemShowTime = 0.05f;
    private float intervalTime = 0.05f;
    private int rewardDiamonds;
    private ShopWatchAd shopWatchAdItem;
    private bool isAdReward;
    private List<ShopBuyItem> shopBuyItems;

    private List<ShopPackageItem> shopPackageItems;
    private List<PayableUnit> purchaseProps;
    /// <summary>
    /// The no-ad buy row and the beginner package row are kept so that a later payment success can
    /// hide just that row; each stays null when its unit got no row.
    /// </summary>
    private ShopBuyItem removeAdItem;
    private ShopPackageItem shopBeginnerItem;
    private NewIdeaItem newIdeaItem;
    private ShopAddMoreItem addMoreItem;
    private int willAddCredits;
    private bool canWatchAd;
    /// <summary>
    /// Set on open only when the context has a LogName; while it stays 0 the reported stay time is
    /// 0.
    /// </summary>
    private int statLogTime;
    /// <summary>
    /// True only on the Hill platform. It decides whether closing offers the free-coins dialog, and
    /// any successful payment clears it.
    /// </summary>
    private bool isShowVideoOnClose;

    public override DialogType DialogType => DialogType.ShopDialog;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        dialogContext = dialogContext ?? new ShopDialogContext(0, 1);
        // Must run before UpdateView, which walks purchaseProps and reads prices at the same
        // positions.
        InitPurchaseProps();
        AddEvents();
        UpdateView();
        Reg.isShowFreeCoinsDialog = true;
        FirebaseAnalyticsUtil.recordUserBehavior("Store_show");
        if (dialogContext != null && !string.IsNullOrEmpty(dialogContext.LogName))
            statLogTime = TimeUtil.GetCurrentUnixTimeStamp();
        IapStrategy.RecordShopViewCount();
        if (Reg.PlatformAPI.IsHill())
            isShowVideoOnClose = true;
    }

    private void OnDestroy()
    {
        RemoveEvents();
        if (dialogContext != null && !string.IsNullOrEmpty(dialogContext.LogName))
            Reg.PlatformAPI.ReportRealTimeEvent("shop_stay_time",
                dialogContext.LogName,
                (statLogTime > 0 ? TimeUtil.GetCurrentUnixTimeStamp() - statLogTime : 0).ToString());
        // Only the plain buy rows are disposed here; package, VIP and extra rows are not.
        foreach (var shopBuyItem in shopBuyItems) shopBuyItem.Dispose();
        shopBuyItems.Clear();
        purchaseProps.Clear();
    }

    private void AddEvents()
    {
        closeButton.onClick.AddListener(OnCloseClicked);
        // The strings equal the names of the private handler methods below, which nothing else in
        // this class calls; RemoveEvents passes the same pairs to unhook them.
        Reg.EventDispatcher.AddEventListener(AppEventType.SHOW_ALL_BUY_ITEM, "ShowAllBuyItem", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this, false);
    }

    private void RemoveEvents()
    {
        closeButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SHOW_ALL_BUY_ITEM, "ShowAllBuyItem", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this, false);
    }

    private void InitPurchaseProps()
    {
        purchaseProps = IapStrategy.GetShopOrderList();
    }

    private void UpdateView()
    {
        InitItem();
    }

    private void InitItem()
    {
        // Afterwards prices is either full, with one entry per unit in list order, or empty, so
        // prices[i] is read only when every index exists.
        var allIapPricesUngrouped = true;
        var prices = new List<string>();
        foreach (var purchaseProp in purchaseProps)
        {
            var price = Reg.PlatformAPI.GetSkuPrice(purchaseProp.Sku);
            if (string.IsNullOrEmpty(price)) //如果有一个价格没拉到，全部采用写死的价格
            {
                allIapPricesUngrouped = false;
                prices.Clear();
                break;
            }

            prices.Add(price);
        }

        var content = scrollRect.content;
        //需要重置为空
        shopBuyItems = new List<ShopBuyItem>();
        shopPackageItems = new List<ShopPackageItem>();
        // A needed-coins banner heads the list only when the context asks for a positive amount.
        if (dialogContext != null && dialogContext.NeedCoins > 0)
            Instantiate(needCoinsTextPrefab, content).SetCoins(dialogContext.NeedCoins);
        for (var i = 0; i < purchaseProps.Count; i++)
        {
            var purchaseProp = purchaseProps[i];
            // Branch order matters: the Item_Pack banner is tested first, then the vip_membership
            // SKU, and every other unit falls to the plain buy row.
            if (purchaseProp.Banner.Equals("Item_Pack"))
            {
                // The beginner pack is skipped once it has been bought; other packs always get a
                // row.
                if (!purchaseProp.IsBeginnerUnit() || !IapStrategy.IsBeginnerPackItemPurchased())
                {
                    var shopPackageItem = Instantiate(shopPackageItemPrefab, content);
                    // Fallback price example: a Price of 4.99 formats as "$4.99", always with two
                    // decimals.
                    shopPackageItem.SetData(purchaseProp,
                        allIapPricesUngrouped ? prices[i]
                        : string.Format("${0:F2}", purchaseProp.Price),
                        () => { BuyItem(purchaseProp); });
                    shopPackageItems.Add(shopPackageItem);
                    // IsEnterShow sets the starting visibility; hidden rows appear only after
                    // SHOW_ALL_BUY_ITEM.
                    shopPackageItem.gameObject.SetActive(purchaseProp.IsEnterShow);
                    if (purchaseProp.IsBeginnerUnit()) shopBeginnerItem = shopPackageItem;
                }
            }
            else if (purchaseProp.Sku.Equals("vip_membership"))
            {
                // The VIP row is built only while IsSubscriptionAvailable returns false.
                if (Reg.PlatformAPI.IsSubscriptionAvailable() == false)
                {
                    var shopVipItem = Instantiate(shopVipItemPrefab, content);
                    shopVipItem.SetData(purchaseProp, () => { VipItemClick(); });
                    shopVipItem.gameObject.SetActive(purchaseProp.IsEnterShow);
                }
            }
            else if (!purchaseProp.IsNoAdUnit() ||
                     (!Reg.PlatformAPI.IsAdFreeUser() && !Reg.PlatformAPI.IsSubscriptionAvailable()))
            {
                var shopBuyItem = Instantiate(shopBuyItemPrefab, content);
                shopBuyItem.SetData(purchaseProp,
                    allIapPricesUngrouped ? prices[i]
                    : string.Format("${0:F2}", purchaseProp.Price),
                    () => { BuyItem(purchaseProp); });
                if (purchaseProp.IsNoAdUnit()) removeAdItem = shopBuyItem;
                shopBuyItems.Add(shopBuyItem);
                shopBuyItem.gameObject.SetActive(purchaseProp.IsEnterShow);
            }
        }

        // On the Hill platform the add-more row is left out, so addMoreItem stays null there.
        if (!Reg.PlatformAPI.IsHill()) addMoreItem = Instantiate(addMoreItemPrefab, content);
        newIdeaItem = Instantiate(newIdeaItemPrefb, content);
        // The new-idea row starts hidden and only ShowAllBuyItem shows it.
        newIdeaItem.SetActive(false);
    }

    private void VipItemClick()
    {
        // PageId and ActionId are joined by an underscore, so "shop" and "2" give "shop_2". The
        // callback closes this store when the VIP dialog calls it.
        DialogManager.ShowDialog(DialogType.VIPDialog,
            new VIPDialogContext(dialogContext.PageId + "_" + dialogContext.ActionId,
                () => { Close(); }));
    }

    private void BuyItem(PayableUnit payableUnit)
    {
        MonoSingleton<PaymentController>.Instance.GotoPayment(payableUnit);
    }

    private void OnCloseClicked()
    {
        // Close runs first, so the free-coins dialog or the close action follows the store's
        // closing.
        Close();
        ShowVideoOnClose();
        FirebaseAnalyticsUtil.recordUserBehavior("Store_close");
    }

    public override void OnEscapeClose()
    {
        // The escape path only closes: it records no close event and runs neither the free-coins
        // dialog nor the close action.
        base.OnEscapeClose();
        Close();
    }

    private void ShowVideoOnClose()
    {
        if (isShowVideoOnClose)
        {
            // The free-coins toast receives the context's close action in place of this dialog
            // running it.
            DialogManager.ShowDialog(DialogType.ShopFreeCoinsDialog,
                new ShopFreeCoinsDialogContext(dialogContext.CloseAction), DialogShowOption.TOAST);
        }
        else
        {
            // When there is no close action, a resume of the countdown timer is broadcast instead.
            if (dialogContext != null && dialogContext.CloseAction != null)
                dialogContext.CloseAction();
            else
                Reg.EventDispatcher.DispatchEvent(AppEventType.RESUME_TIMER_COUNTDOWN);
        }
    }


    private void OnPaymentSucceed(AppEvent<PayableUnit, string> evt)
    {
        var payableUnit = evt.First;
        // Ad removal is tested first, so a unit that is both no-ad and beginner hides only the
        // no-ad row.
        if (payableUnit.IsNoAdUnit())
        {
            Reg.IsNOAdFree = true;
            if (removeAdItem != null) removeAdItem.gameObject.SetActive(false);
            Reg.PlatformAPI.ReportRealTimeEvent("no_ad", "shop", "success");
        }
        else if (payableUnit.IsBeginnerUnit())
        {
            if (shopBeginnerItem != null) shopBeginnerItem.gameObject.SetActive(false);
        }

        // Any successful purchase, whatever its unit, turns off the free-coins offer on close.
        isShowVideoOnClose = false;
    }

    private void ShowAllBuyItem(AppEvent evt)
    {
        // VIP rows are kept in no list, so they keep the visibility set when they were built.
        foreach (var shopBuyItem in shopBuyItems)
        {
            shopBuyItem.gameObject.SetActive(true);
        }

        foreach (var shopPackageItem in shopPackageItems) shopPackageItem.gameObject.SetActive(true);
        if (addMoreItem != null)
            addMoreItem.SetActive(false);
        if (newIdeaItem != null)
            newIdeaItem.SetActive(true);
    }
}
