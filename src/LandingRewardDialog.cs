/*
 * Shows the daily sign-in reward dialog for the current day of a seven-day cycle and grants that
 * day's reward once. Initialize builds the day cards from the context's landing count and records
 * when the dialog was shown. The close button, receive button and escape key all lead to one claim
 * handler, which pays out coins or bombs, moves the stored day forward and closes the dialog after
 * a delay. A bomb reward also plays a gift-shake, bomb-reveal and rotating-light animation.
 * WillClose stops any of these tweens that are still running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static Reg;
using System;
using System.Collections.Generic;

public class LandingRewardDialog : DialogBase<LandingRewardDialogContext>  
{
    [SerializeField]
    Button closeButton;
    [SerializeField]
    Button receiveButton;
    
	[SerializeField]
    ScrollRect scrollRect;
	[SerializeField]
	LandingRewardItem itemPrefab;
	[SerializeField]
	LandingRewardItem sevenItemPrefab;

	[SerializeField]
	GameObject target;
	[SerializeField]
	Image flyDiamondsImage;
	[SerializeField]
	Image giftImage;
	[SerializeField]
	Text countText;
	[SerializeField]
	Image lightImage;
	[SerializeField]
	Image mask;

	[SerializeField]
	Sprite gift;
	[SerializeField]
	Sprite sevenGift;

	[SerializeField]
	Sprite bomb;

	/// <summary>
	/// Set on the first claim so that close, receive and escape together can grant the reward only
	/// once.
	/// </summary>
	bool isClaimed = false;
	
	DateTime currentDateTime;
	int landingCount;
	LandingRewardInfo info;

	Sequence bombTweener;
	Sequence rotateTweener;

	List<LandingRewardItem> itemList = new List<LandingRewardItem>();

	public override DialogType DialogType
	{
		get
		{
			return DialogType.LandingRewardDialog;
		}
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		currentDateTime = dialogContext.CurrentTime;
		landingCount = dialogContext.LandingCount;
        // The landing count is 1-based: day 1 reads index 0, and a count of 0 would index out of
        // range.
        info = LandingRewardManager.GetAllLandingRewardInfos()[landingCount - 1];
        // Days 1 to 6 use the regular prefab inside the grid.
        for (int i = 1; i < 7; ++i)
        {

            var item = Instantiate(itemPrefab, scrollRect.content);
            item.Init(info, i, landingCount);
            itemList.Add(item);
        }

        GridLayoutGroup gridLayoutGroup = scrollRect.content.GetComponent<GridLayoutGroup>();
        float spacingY = gridLayoutGroup.spacing.y;
        float cellHeight = gridLayoutGroup.cellSize.y;
        var sevenItem = Instantiate(sevenItemPrefab, scrollRect.content);
        sevenItem.Init(info, 7, landingCount);
        RectTransform sevenItemTransform = sevenItem.GetComponent<RectTransform>();
        // Day 7 uses its own prefab and is placed by hand one row down, for example spacing 10 and
        // cell height 200 give y = -110.
        sevenItemTransform.anchoredPosition = new Vector2(0, -(spacingY + cellHeight / 2f));
        // Closing the dialog also claims the reward.
        closeButton.onClick.AddListener(OnReceiveClicked);
        receiveButton.onClick.AddListener(OnReceiveClicked);

		CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
		CPlayerPrefs.Save();

        PlatformAPI.ReportRealTimeEvent("sign_in", "show", landingCount.ToString());
		FirebaseAnalyticsUtil.recordUserBehavior("sign_in_show_" + landingCount);
    }

	protected override void WillClose()
	{
		base.WillClose();
		// tweener is the shake sequence from AddBombAnim; the claim closes the dialog after 2.6
		// seconds, before the 3.6-second light rotation that starts at 0.9 seconds has finished.
		if (tweener != null)
		{
			tweener.Kill();
			tweener = null;
		}
		if (bombTweener != null)
		{
			bombTweener.Kill();
			bombTweener = null;
		}
		if (rotateTweener != null)
		{
			rotateTweener.Kill();
			rotateTweener = null;
		}
		StopAllCoroutines();
		closeButton.onClick.RemoveAllListeners();
		
		receiveButton.onClick.RemoveAllListeners();
		Reg.ShouldNotShowIAPGuide = false;
	}

    private void OnReceiveClicked()
	{
		if (isClaimed)
			return;
		
		isClaimed = true;
		if(info.ItemType == LandingRewardType.Coin)
		{
			AddDiamondsDialog.AddDiamonds(info.Count);
		}
		else
		{
			CurrencyManager.AddFreeBomb(info.Count);
            AddBombAnim();
		}

		int nextLandingCount = 0;
		// After day 7 the cycle wraps to day 1 and a counter of completed cycles goes up; it
		// defaults to 1, so the first wrap stores 2.
		if (landingCount >= 7)
		{
			nextLandingCount = 1;
            int landingEntityRewardCount = CPlayerPrefs.GetInt("landing_entity_reward_count", 1);
			landingEntityRewardCount++;
			CPlayerPrefs.SetInt("landing_entity_reward_count", landingEntityRewardCount);
		}
		else
		{
			nextLandingCount = landingCount + 1;
		}
		CPlayerPrefs.SetInt("landing_reward_count", nextLandingCount);		
		// Stores the time passed in through the context, not the current clock.
		CPlayerPrefs.SetDateTime("landing_reward_date_time", currentDateTime);
        CPlayerPrefs.SetBool("is_click_landing_drop_button", false);
        CPlayerPrefs.Save();
		Reg.EventDispatcher.DispatchEvent(AppEventType.ChangeSignInProgress);
        receiveButton.onClick.RemoveAllListeners();
        // The delay lets the reward animation play before the dialog closes.
        Timer.Schedule(2.6f, () => Close(), this);
        PlatformAPI.ReportRealTimeEvent("sign_in", "reward", landingCount.ToString());

        FirebaseAnalyticsUtil.recordUserBehavior("sign_in_reward_" + landingCount);
    }

    private void AddBombAnim()
    {
        Vector3 size = new Vector3(260f, 260f, 260f);
        giftImage.gameObject.SetActive(true);
        if (landingCount == 7)
        {
            giftImage.sprite = sevenGift;
        }
        else
        {
            giftImage.sprite = gift;
        }
        mask.gameObject.SetActive(true);
        // Hides the main panel so only the mask and the gift animation show.
        viewRectTransform.gameObject.SetActive(false);
        tweener = DOTween.Sequence();

        tweener.Append(giftImage.transform.DOShakePosition(800f, 2, 10, 90, false, true));
        tweener.Join(giftImage.transform.DOShakeRotation(900f, 11, 10, 90, true));

        bombTweener = DOTween.Sequence();
        // At 0.9 seconds the shake is stopped and the gift becomes the bomb icon, reset upright
        // and resized, with the count shown.
        bombTweener.InsertCallback(0.9f, () =>
        {
          tweener?.Kill();
          tweener = null;

            giftImage.sprite = bomb;
            giftImage.transform.rotation = Quaternion.Euler(Vector3.zero);
            giftImage.rectTransform.sizeDelta = size;
            countText.gameObject.SetActive(true);
            countText.text = string.Format("+ {0}", info.Count);

            RotateAnim();
		});
    }

    private void RotateAnim()
    {
        lightImage.gameObject.SetActive(true);
        rotateTweener = DOTween.Sequence();

        // Two linear half turns of 1.8 seconds each make one full turn of the light.
        rotateTweener.Append(lightImage.transform.DORotate(new Vector3(0f, 0f, -180f), 1.8f, RotateMode.Fast).SetEase(Ease.Linear));
        rotateTweener.Append(lightImage.transform.DORotate(new Vector3(0f, 0f, -360f), 1.8f, RotateMode.Fast).SetEase(Ease.Linear));
    }

	public override void OnEscapeClose()
	{
        OnReceiveClicked();
	}
}
