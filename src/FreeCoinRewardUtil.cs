/*
 * Keeps a free-coin video counter between 0 and 6. It rises when a video is watched soon after
 * loading and falls by one per 60-second interval after a load. OnFreeHintLoaded stamps the load
 * time and starts the per-frame countdown in Update. AdjustCounterOnWatching stops the countdown
 * and settles the count.
 */
using System;
using UnityEngine;

public class FreeCoinRewardUtil : MonoSingleton<FreeCoinRewardUtil>
{
    private const int CountThreshold = 6;

    private int maxValue;
    private int minValue;

    public int Count { get; private set; }

    DateTime loadedTime;
    int recoveryInterval;

    bool isCountingDown;

    // Use this for initialization
    void Start()
    {
        Count = 0;
        // MaxValue makes the elapsed time negative until a load is recorded, so watching before
        // any load counts as an increase.
        loadedTime = DateTime.MaxValue;
        recoveryInterval = 60;
        isCountingDown = false;
    }

    private int step = 1;

    void Update()
    {
        if (isCountingDown)
        {
            TimeSpan difference = DateTime.Now - loadedTime;
            if (difference.TotalSeconds >= recoveryInterval)
            {
                int value = Count - (int)(difference.TotalSeconds / recoveryInterval);
                UpdateCount(value);
                loadedTime = loadedTime.AddSeconds((int)(difference.TotalSeconds / recoveryInterval) * recoveryInterval);

                if (Count <= 0)
                {
                    isCountingDown = false;
                }
            }
        }
    }

    public void AdjustCounterOnWatching()
    {
        isCountingDown = false;

        int value = Count;

        TimeSpan difference = DateTime.Now - loadedTime;
        if (difference.TotalSeconds >= recoveryInterval)
        {
            // Example: Count 2 with 150 seconds since load drops to 0, while Count 2 within 60
            // seconds becomes 3.
            value -= (int)(difference.TotalSeconds / recoveryInterval);
            UpdateCount(value);
        }
        else
        {
            value++;
            UpdateCount(value);
        }
    }

    void UpdateCount(int value)
    {
        if (value < 0)
        {
            value = 0;
        }
        else if (value > CountThreshold)
        {
            value = CountThreshold;
        }

        if (value != Count)
        {
            Count = value;
        }
    }

    public void OnFreeHintLoaded()
    {
        loadedTime = DateTime.Now;
        isCountingDown = true;
    }

    /// <summary>
    /// 获取当前免费次数奖励
    /// </summary>
    /// <returns></returns>
    public int GetRewardNum()
    {
        return 25;
    }   
}
