/*
 * Tracks a count of recent ad watches and turns it into a shrinking reward amount.
 * AdjustCounterOnWatching adds one if called within recoveryInterval seconds of the last
 * OnFreeHintLoaded, otherwise subtracts one per elapsed interval, and Update subtracts the same
 * way while counting down. UpdateCount clamps Count to 0..6, and GetRewardNum lowers the reward by
 * step per count, floored at minValue.
 */
using System;
using SimpleJSON;

/// <summary>
/// 广告奖励功能类。使用时需挂载到场景的Manager节点上。
/// </summary>
public class VideoRewardUtil : MonoSingleton<VideoRewardUtil>
{
    private const int CountThreshold = 6;
    public int Count { get; private set; }
    protected void OnInit()
    {
        Count = 0;
        loadedTime = DateTime.MaxValue;
        recoveryInterval = 60;
        isCountingDown = false;
    }

    private void Update()
    {
        if (isCountingDown)
        {
            TimeSpan span = DateTime.Now - loadedTime;
            if (span.TotalSeconds >= recoveryInterval)
            {
                // One count drops per full interval elapsed: 150 s at a 60 s interval drops 2, and
                // loadedTime then moves ahead 120 s so the leftover 30 s carries into the next
                // check.
                int count = Count - (int)(span.TotalSeconds / recoveryInterval);
                UpdateCount(count);
                loadedTime = loadedTime.AddSeconds((int)(span.TotalSeconds / recoveryInterval) * recoveryInterval);
                if (Count <= 0)
                {
                    isCountingDown = false;
                }
            }
        }
    }

    public void AdjustCounterOnWatching()
    {
        // The countdown stays off until OnFreeHintLoaded is called again.
        isCountingDown = false;
        int count = Count;
        TimeSpan span = DateTime.Now - loadedTime;
        if (span.TotalSeconds >= recoveryInterval)
        {
            count -= (int)(span.TotalSeconds / recoveryInterval);
            UpdateCount(count);
        }
        else
        {
            count++;
            UpdateCount(count);
        }
    }

    private void UpdateCount(int value)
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

    private int maxValue;
    private int step = 1;
    private int minValue;
    private DateTime loadedTime;
    private int recoveryInterval;
    private bool isCountingDown;

    public int GetRewardNum()
    {
        // Config is read once; a loaded max_value of zero or less makes it reload on every call.
        if (maxValue <= 0)
        {
            var config = ConfigController.GetServerTrigger("video_reward");
            if (config != null)
            {
                maxValue = config["max_value"].AsInt;
                step = config["step"].AsInt;
                minValue = config["min_value"].AsInt;
            }
            else
            {
                // With these defaults, Count 3 gives 62 - 4*3 = 50, and higher counts hit the
                // floor of 50.
                maxValue = 62;
                step = 4;
                minValue = 50;
            }
        }

        int rewardNum = maxValue - step * Count;
        if (rewardNum < minValue)
        {
            rewardNum = minValue;
        }
        return rewardNum;
    }
}
