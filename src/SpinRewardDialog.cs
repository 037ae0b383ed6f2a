/*
 * Runs a prize wheel of eight reward tiles around an empty center tile. It builds weighted prize
 * values, spawns one tile per value, then steps a highlight around the ring each frame until it
 * lands on a randomly drawn target. When the spin stops the prize is granted and its weight is
 * zeroed so it cannot be won twice. The dialog then either offers one more spin behind a rewarded
 * video or closes. Video load, reward and close events arrive through the event dispatcher by
 * method name, so the handler names must match the strings registered in Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class SpinRewardDialog : DialogBase<DialogContext>
{
    /// <summary>
    /// Base interval in seconds between highlight steps; every spin restarts from this value.
    /// </summary>
    private static float DURATION = 0.08f;
    [SerializeField]
    protected RectTransform dialogContainer;
    [SerializeField]
    private Button spinButton;
    [SerializeField]
    private Button spinOK;
    [SerializeField]
    private Image loadingImage;
    [SerializeField]
    private Image videoIconImage;
    [SerializeField]
    private Transform contentTransform;
    [SerializeField]
    private SpinRewardItem itemPrefab;
    private List<SpinRewardItemValue> itemValues;
    private List<SpinRewardItem> items;

    private float lastTime;
    /// <summary>
    /// Index into items and itemValues of the lit tile; -1 until the first step.
    /// </summary>
    private int selectedItemIndex = -1;
    /// <summary>
    /// Position within indexSortList of the lit tile; starting at -1 makes the first step land on
    /// position 0.
    /// </summary>
    private int selectedSortItemIndex = -1;
    private int spinTargetIndex;
    private static int CenterIndex = 4;
    private float switchDuration = DURATION;
    private int switchCount;
    private bool isSpinning;
    /// <summary>
    /// Counts spins, including the free one made when the dialog opens; GetReward offers another
    /// spin only while this is below 2, so there is at most one extra video spin.
    /// </summary>
    private int spinTimes;
    private bool isRewarded;
    private bool isFreeSpinGot;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.SpinRewardDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        GenerateItemValues();
        GenerateItems();

        // Starts at zero width and height (Vector3.forward) and pops to full size; SetUpdate(true)
        // runs the tween on unscaled time, matching the real-time clock used in Update.
        dialogContainer.localScale = Vector3.forward;
        Sequence popIn = DOTween.Sequence();
        popIn.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        popIn.SetUpdate(true);

        lastTime = Time.realtimeSinceStartup;
        // The first spin is free and starts at once.
        Spin();

        // Preloads the video so the spin-again button can be enabled when the first prize is
        // shown.
        if (!AppHintRewardAd.LevelClear.IsLoaded())
        {
            AppHintRewardAd.LevelClear.LoadAd();
        }

        // The dispatcher finds these handlers by name through reflection, so they may stay private
        // but must keep these exact names; WillClose removes the same three registrations.
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearLoaded, "OnVideoLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearRewarded, "OnVideoReward", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearClosed, "OnVideoClosed", this);
        spinButton.onClick.AddListener(OnSpinClicked);
        spinOK.onClick.AddListener(OnSpinOkClicked);
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "OnVideoLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearRewarded, "OnVideoReward", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearClosed, "OnVideoClosed", this);
    }

    void Update()
    {
        if (isSpinning)
        {
            // Real time is used so the wheel keeps stepping even when the game's time scale is
            // zero.
            if (Time.realtimeSinceStartup - lastTime >= switchDuration)
            {
                SelectItem(selectedSortItemIndex + 1);
                lastTime = Time.realtimeSinceStartup;

                // From the 26th step on, each step adds 0.025 s to the wait before the next one:
                // 0.105 s after the 26th step, 0.13 s after the 27th, so the wheel visibly slows.
                if (switchCount > 24)
                {
                    switchDuration += 0.025f;
                }

                // Stops only after at least 36 steps and only on the drawn target; the ring has
                // eight cells, so this takes at most seven steps beyond the 36th.
                if (switchCount > 34 && selectedItemIndex == spinTargetIndex)
                {
                    isSpinning = false;
                    OnSpinStopped();
                }

                switchCount++;
            }
        }
        else
        {
            // Keeps the clock current while idle, so the first step of a new spin waits a full
            // interval instead of firing at once.
            lastTime = Time.realtimeSinceStartup;
        }
    }


    /// <summary>
    /// Builds eight prizes whose weights total 100 (the 30-coin pack 40, the 40-coin pack 25, and
    /// so on), shuffles them into random tile positions, then adds the empty center.
    /// </summary>
    private void GenerateItemValues()
    {
        int firstBoostId = GiftManager.Instance.GetRandomBoostObjct1();
        int secondBoostId = GiftManager.Instance.GetRandomBoostObjct2();
        itemValues =
            new List<SpinRewardItemValue>() {
                new SpinRewardItemValue{ itemType = SpinRewardItemType.EscapeObject, itemValue = firstBoostId, chance = 5 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.EscapeObject, itemValue = secondBoostId, chance = 5 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.CoinPack, itemValue = 20, chance = 10 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.CoinPack, itemValue = 30, chance = 40 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.CoinPack, itemValue = 40, chance = 25 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.CoinPack, itemValue = 50, chance = 10 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.CoinPack, itemValue = 60, chance = 5 },
                new SpinRewardItemValue{ itemType = SpinRewardItemType.Random, itemValue = 1, chance = 0 },
            };

        // Shuffle Items
        CollectionHelper.Shuffle(itemValues);

        // Insert Empty value at middle index
        // The empty item is just used to calculate chance for other items
        var empty = new SpinRewardItemValue { itemType = SpinRewardItemType.Empty, itemValue = 0, chance = 0 };
        // Inserting after the shuffle keeps the empty entry fixed at index 4, the center cell that
        // indexSortList never visits.
        itemValues.Insert(CenterIndex, empty);
    }

    private void RemoveSmallCoinsChance()
    {
        for (int i = 0; i < itemValues.Count; i++)
        {
            var item = itemValues[i];
            if (item.itemType == SpinRewardItemType.CoinPack && item.itemValue == 10)
            {
                item.chance = 0;
                // Written back so the change reaches the list even when the element type is a
                // value type; a weight of 0 can never be drawn by Spin.
                itemValues[i] = item;
            }
        }
    }

    private void GenerateItems()
    {
        items = new List<SpinRewardItem>();
        // Tiles are spawned in list order, so items[i] always shows itemValues[i] and one index
        // addresses both lists.
        for (int i = 0; i < itemValues.Count; i++)
        {
            var itemValue = itemValues[i];

            // Create a sapwn reward item
            var item = Instantiate(itemPrefab, contentTransform);
            if (itemValue.itemType == SpinRewardItemType.EscapeObject)
            {
                item.SetItemValue(itemValue);
            }
            else
                item.SetItemValue(itemValue);

            items.Add(item);
        }
    }

    private void SelectItem(int index)
    {
        // The modulo wraps the ring: position 8 becomes 0 again, so stepping never leaves the
        // eight ring cells.
        selectedSortItemIndex = index % indexSortList.Count;
        selectedItemIndex = indexSortList[selectedSortItemIndex];
        for (int i = 0; i < items.Count; i++)
        {
            // The center tile is never touched, so it stays unlit.
            if (i != CenterIndex)
            {
                items[i].SetHilightShowing(i == selectedItemIndex);
            }
        }
    }

    private void SpinToItem(int index)
    {
        switchCount = 0;
        spinTargetIndex = index;
        // Resetting the interval undoes the slowdown left over from the previous spin.
        switchDuration = DURATION;
        isSpinning = true;
    }

    private void OnSpinStopped()
    {
        items[selectedItemIndex].SetSelected();
        // Grants the prize after a half-second real-time pause so the landed tile is seen first.
        Timer.ScheduleRealtime(0.5f, GetReward, this);
        Reg.PlatformAPI.ReportEvent("spinreward", "stop", selectedItemIndex.ToString());
    }

    private void Spin()
    {
        spinButton.gameObject.SetActive(false);
        // Get random item
        int targetIndex = 0;
        float total_chance = 0;
        float chance;
        foreach (var item in itemValues)
        {
            total_chance += item.chance;
        }

        // A random value from 0 to the total weight is walked down the list, subtracting each
        // weight until the value falls below one. Example with weights 5, 40, 25 in that order: 30
        // is not below 5 and drops to 25, which is below 40, so the second entry wins.
        chance = UnityEngine.Random.Range(0, total_chance);
        for (int i = 0; i < itemValues.Count; i++)
        {
            var item = itemValues[i];
            // The empty center is skipped, and a zero-weight entry can never satisfy chance < 0,
            // so it is never drawn.
            if (item.itemType != SpinRewardItemType.Empty)
            {
                if (chance < item.chance)
                {
                    targetIndex = i;
                    break;
                }

                chance -= item.chance;
            }
        }

        spinTimes++;
        SpinToItem(targetIndex);
    }

    public void OnSpinClicked()
    {
        // The spin does not happen here. The video starts, and Spin runs later in OnVideoClosed
        // only if OnVideoReward fired in between; isRewarded is cleared first so an earlier reward
        // cannot trigger it.
        bool isLoaded = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
        if (isLoaded == true)
        {
            // Clears the landed tile's selected look before the next spin.
            items[selectedItemIndex].Reset();
            RemoveSmallCoinsChance();
            isRewarded = false;
            VideoController.Instance.TryLookVideo("level_clear");
        }
        else
        {
            DialogManager.ShowToast("Ads Not Ready!");
        }

        Reg.PlatformAPI.ReportEvent("spinreward", "click_spin_again", isLoaded.ToString());
        FirebaseAnalyticsUtil.recordUserBehavior(GAEvents.Luckyspin_spinagain);
    }

    private void GetReward()
    {
        // Zeroing the won entry's weight means a second spin cannot land on the same tile.
        var itemValue = itemValues[selectedItemIndex];
        itemValue.chance = 0;
        itemValues[selectedItemIndex] = itemValue;

        bool isDelayClose = false;
        // spinTimes is 1 after the free spin and 2 after the video spin, so another spin is
        // offered only once.
        bool canSpinAgain = spinTimes < 2;

        DOTween.Sequence().AppendInterval(1f);

        switch (itemValue.itemType)
        {
            case SpinRewardItemType.CoinPack:
                // A coin win on the last spin leaves the dialog open with an OK button instead of
                // closing it.
                if (!canSpinAgain)
                {
                    isDelayClose = true;
                }

                AddDiamondsDialog.AddDiamonds(itemValue.itemValue, () => AfterGetReward(canSpinAgain, isDelayClose));
                break;
            case SpinRewardItemType.EscapeObject:
                BoostObject boostObject = GiftManager.Instance.GetboostObjectbyId(itemValue.itemValue);

                DialogManager.ShowDialog(DialogType.GiftRemindDialog, new GiftRemindDialogContext()
                {
                    BoostObject = boostObject,
                }, DialogShowOption.STACK);
                // Extends the boost, counted in levels. If the boost still covers the current
                // level, days are added to its end; otherwise it restarts at the current level.
                // Example at level 10 with a 3-day boost: a stored 12 becomes 15, and a stored 5
                // becomes 12, covering levels 10 to 12.
                int boost_day = CPlayerPrefs.GetInt("boost_until_day", 0);
                if (GameData.CurrentLevel <= boost_day)
                {
                    CPlayerPrefs.SetInt("boost_until_day", boost_day + boostObject.days);
                }
                else
                {
                    CPlayerPrefs.SetInt("boost_until_day", GameData.CurrentLevel - 1 + boostObject.days);
                }

                // isDelayClose is still false here, so a boost won on the last spin closes the
                // dialog straight away.
                AfterGetReward(canSpinAgain, isDelayClose);
                break;
        }
    }

    private void AfterGetReward(bool canSpinAgain, bool isDelayClose)
    {
        if (canSpinAgain)
        {
            spinButton.gameObject.SetActive(true);
            // If the video is not ready, the button stays disabled behind a loading image until
            // OnVideoLoaded enables it.
            bool isLoaded = AppHintRewardAd.LevelClear.IsLoadedWhenShow();
            spinButton.interactable = isLoaded;
            loadingImage.gameObject.SetActive(!isLoaded);
            videoIconImage.gameObject.SetActive(isLoaded);
            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", isLoaded.ToString());
        }
        else
        {
            if (isDelayClose)
            {
                spinOK.gameObject.SetActive(true);
            }
            else
            {
                Close();
            }
        }
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // Acts only while the spin-again button is shown; a load that arrives earlier is caught by
        // the IsLoadedWhenShow check in AfterGetReward.
        if (spinButton.gameObject.activeSelf)
        {
            spinButton.interactable = true;
            loadingImage.gameObject.SetActive(false);
            videoIconImage.gameObject.SetActive(true);
            Reg.PlatformAPI.ReportEvent("spinreward", "show_spin_again", "wait_loaded");
        }
    }

    private void OnVideoReward(AppEvent evt)
    {
        isRewarded = true;
    }

    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            Spin();
        }
    }

    public override bool Closable()
    {
        return false;
    }

    public void OnSpinOkClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior(GAEvents.Luckyspin_ok);
    }

    public void OnCloseBtnClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior(GAEvents.Luckyspin_close);
    }

    /// <summary>
    /// Ring order of tile indices around center 4; with the tiles filled row by row in a
    /// three-by-three layout, it walks the outer cells in a loop.
    /// </summary>
    List<int> indexSortList = new List<int>() { 0, 1, 2, 5, 8, 7, 6, 3 };



}
