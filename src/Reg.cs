/*
 * Static registry of process-wide state: the global event dispatcher, screen size, the active
 * IPlatformAPI and a set of session flags that other game code reads and writes.
 */
using UnityEngine;

public static class Reg
{
    public const string Domain = "http://api.gameserver.example/";

    public static readonly AppEventDispatcher EventDispatcher = new AppEventDispatcher("Global");

    public static Vector2 ScreenSize;

    public static bool IsLoginFromSync = false;
    
    /// <summary>
    /// Null until startup assigns an implementation; AndroidAPI.eudd, SkuManager and TestStrategy
    /// call through it and need it set first.
    /// </summary>
    public static IPlatformAPI PlatformAPI = null;

    public static bool isRecordUserBehavior = false;
    
    public static bool isWelcomRewardClaimed = false;

    public static bool IsFirstEnterHomePage = true;

    public static int chapterIndex = -1;

    public static bool expConsumedDiamon = false;

    public static bool isShowFreeCoinsDialog = false;

    public static bool IsNOAdFree = false;

    public static bool ShouldNotShowIAPGuide = false;
}
