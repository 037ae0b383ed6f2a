/*
 * Estimates server time as the Unix timestamp from the last sync plus a Stopwatch started at that
 * sync. The timestamp arrives through the public OnTimestampSynced, called directly or after an
 * ApiSynctime reply. Before any positive timestamp is stored, GetServerTimestamp and ServerTime
 * use the local clock.
 */
using System.Diagnostics;
using System.Net.Sockets;
using static Reg;
using SimpleJSON;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SyncData : MonoSingleton<SyncData>
{
    private long syncedTimestamp;
    private Stopwatch stopwatch;

    private void Start()
    {
        SyncServerTime();
        AutoLoginIfNeeded();
    }

    /// <summary>
    /// Sync server time, should call it when app start
    /// </summary>
    public void SyncServerTime()
    {
        PlatformAPI.PrintLog("SyncServerTime");
        PlatformAPI.SyncTime();
    }

    private void Request()
    {
        new ApiSynctime(gameObject)
        {
            OnSuccess = OnSuccess,
            OnError = OnError
        }.Request();
    }

    /// <summary>
    /// Reads data.ts from the reply. A non-numeric ts makes Convert.ToInt64 throw inside the try,
    /// and the catch then syncs to local time. A null parse leaves the earlier sync in place.
    /// </summary>
    private void OnSuccess(string data)
    {
        var jsonData = PlatformAPI.eud(data);    // 解密
        var json = JSON.Parse(jsonData);
        if (json != null)
        {
            try
            {
                var dataNode = json["data"];
                if (dataNode != null)
                {
                    var unixTimestamp = dataNode["ts"].Value;
                    OnTimestampSynced(unixTimestamp);
                }
            }
            catch (System.Exception exception)
            {
                OnTimestampSynced(TimeUtil.GetCurrentUnixTimeStamp().ToString());
            }
        }
    }

    /// <summary>
    /// On failure, local time becomes the synced value, so the stopwatch still starts.
    /// </summary>
    private void OnError(string data, int code)
    {
        OnTimestampSynced(TimeUtil.GetCurrentUnixTimeStamp().ToString());
    }

    public void OnTimestampSynced(string time)
    {
        var timestamp = System.Convert.ToInt64(time);
        Debug.Log("On server time synced: " + timestamp + "," + TimeUtil.IsSameDay(timestamp, timestamp));
        SaveTimestampAndWatch(time);

    }

    private void SaveTimestampAndWatch(string time)
    {
        syncedTimestamp = System.Convert.ToInt64(time);
        StartTimeWatch();
    }

    /// <summary>
    /// The stopwatch is replaced so that elapsed time counts from the latest sync.
    /// </summary>
    private void StartTimeWatch()
    {
        if (stopwatch != null)
        {
            stopwatch.Stop();
        }

        stopwatch = new Stopwatch();
        stopwatch.Start();
    }

    public int GetServerTimestamp()
    {
        // A non-positive timestamp means no sync yet, and the stopwatch is still null in that
        // case. Example: 1000 synced with 2.6 s elapsed gives Convert.ToInt32(1002.6) = 1003.
        if (syncedTimestamp <= 0)
        {
            return TimeUtil.GetCurrentUnixTimeStamp();
        }

        return System.Convert.ToInt32(syncedTimestamp + stopwatch.Elapsed.TotalSeconds);
    }

    public System.DateTime ServerTime
    {
        get
        {
            if (syncedTimestamp <= 0)
            {
                return System.DateTime.Now;
            }
            int t = System.Convert.ToInt32(syncedTimestamp + stopwatch.Elapsed.TotalSeconds);

            System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

            // Appending seven zeros multiplies seconds by 10^7 to get TimeSpan ticks. For example,
            // t = 100 gives 1000000000 ticks, which is 100 seconds after the local 1970 epoch.
            long lTime = long.Parse(t + "0000000");

            System.TimeSpan toNow = new System.TimeSpan(lTime);

            return dtStart.Add(toNow);
        }
    }

    private void AutoLoginIfNeeded()
    {
    }

    private void OnLoginFail(string msg)
    {
        Debug.Log("Login fail:" + msg);
    }

    private void OnLoginSuccess(UserInfo userInfo)
    {
        Debug.Log("Login success:" + userInfo.name);
    }

}
