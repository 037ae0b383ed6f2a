/*
 * Carries the parameters a shop dialog opens with: a link shop type or a page and action id pair,
 * plus an optional log name, expand flag, coin amount and close callback. Each constructor fills
 * only its own subset and leaves the rest at their defaults: PageId 0, ActionId 1, IsAllExpand
 * false, NeedCoins 0, and null LogName and CloseAction.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店对话框Context.
/// </summary>
public class ShopDialogContext : DialogContext
{
    public ELinkShopType LinkShopType { get; private set; }
    public string LogName { get; private set; }
    
    public bool IsAllExpand { get; private set; }
    //分享每日免费金币金额
    public int NeedCoins { get; private set;}
    public int PageId = 0;
    public int ActionId = 1;
    public Action CloseAction = null;

    public ShopDialogContext(ELinkShopType linkShopType, Action closeAction = null)
    {
        LinkShopType = linkShopType;
        CloseAction = closeAction;
    }

    public ShopDialogContext(int pageId, int actionId, string logName = null)
    {
        ActionId = actionId;
        PageId = pageId;
        LogName = logName;
    }

    public ShopDialogContext(ELinkShopType linkShopType, string logName,bool isAllExpand = false)
    {
        LinkShopType = linkShopType;
        LogName = logName;
        IsAllExpand = isAllExpand;
    }
    
    /// <summary>
    /// Takes actionId before pageId, the reverse of the other int overloads, so callers must pass
    /// the arguments in this order.
    /// </summary>
    public ShopDialogContext(int actionId, int pageId, string logName,int needCoins)
    {
        ActionId = actionId;
        PageId = pageId;
        LogName = logName;
        NeedCoins = needCoins;
    }

    public ShopDialogContext(int pageId, int actionId, Action action)
    {
        ActionId = actionId;
        PageId = pageId;
        CloseAction = action;
    }
}
