/// <summary>
/// Holds the event name strings reported for screen interactions, grouped by page: home, settings,
/// exit dialog, guide, store, rate dialog, gameplay, level finish, lucky spin, recommendations, ads
/// and in-app purchase. Only the string values are reported, so a constant can be renamed without
/// changing data, while editing a value changes the event itself. Every value here is distinct,
/// including pairs that differ only by letter case.
/// </summary>
public static class FireBaseEventName
{
    /// <summary>
    /// These general level and behavior events use all-lowercase strings, unlike the page-prefixed
    /// names below.
    /// </summary>
    public const string EVENT_LEVEL_FINISH = "level_finish";
    public const string EVENT_LEVEL_ENTER = "level_enter";
    public const string EVENT_USER_BEHAVIOR = "user_behavior";
    //Page:Home界面
    public const string EVENT_HOME_START = "Home_start"; //[Store/Challenge]
    public const string EVENT_HOME_CHALLENGE = "Home_chellenge"; //[Story/Challenge]
    public const string EVENT_HOME_COINS = "Home_head_coins"; //[Coin]
    public const string EVENT_HOME_SETTING = "Home_head_setting";
    //Page:Setting界面
    public const string EVENT_SETTING_CLOSE = "Setting_close";
    public const string EVENT_SETTING_SOUND = "Setting_sound"; //[ON/OFF]
    public const string EVENT_SETTING_MUSIC = "Setting_music"; //[ON/OFF]
    public const string EVENT_SETTING_NOTIFICATION = "Setting_notification"; //[ON/OFF]
    public const string EVENT_SETTING_VIBRATIONS = "Setting_vibrations"; //[ON/OFF]
    public const string EVENT_SETTING_FEEDBACK = "Setting_feedback";
    public const string EVENT_SETTING_FAQ = "Setting_faq";
    public const string EVENT_SETTING_RATEUS = "Setting_rateus";
    public const string EVENT_SETTING_GIFT_CODE = "Setting_giftcode";
    public const string EVENT_SETTING_SHARE = "Setting_share";
    //Page:Exit游戏对话框
    public const string EVENT_EXIT_NO = "Exit_no";
    /// <summary>
    /// Yes, no and close have separate strings, so each exit choice stays a distinct event.
    /// </summary>
    public const string EVENT_EXIT_YES = "Exit_yes";
    public const string EVENT_EXIT_CLOSE = "Exit_close";
    //Page:引导页弹窗
    public const string EVENT_GUIDE_OK = "Guide_ok";
    //Page:Store界面
    public const string EVENT_STORE_NOADS = "Store_noads";
    /// <summary>
    /// Six store tier events whose string suffix equals the constant suffix, e.g. EVENT_STORE_299
    /// sends Store_299.
    /// </summary>
    public const string EVENT_STORE_99 = "Store_99";
    public const string EVENT_STORE_299 = "Store_299";
    public const string EVENT_STORE_499 = "Store_499";
    public const string EVENT_STORE_999 = "Store_999";
    public const string EVENT_STORE_1999 = "Store_1999";
    public const string EVENT_STORE_4999 = "Store_4999";
    public const string EVENT_STORE_CLOSE = "Store_close";

    //Page:Rate对话框
    public const string EVENT_RATE_US_SUBMIT = "Rate_us_submit";
    public const string EVENT_RATE_US_NO_THXS = "Rate_us_no_thxs";
    public const string EVENT_RATE_US_CLOSE = "Rate_us_close";
    //Page:游戏界面
    public const string EVENT_PLAY_BOMB_WORD = "Play_bomb_word";
    public const string EVENT_PLAY_DELETE_WORD = "Play_delete_word";
    public const string EVENT_PLAY_OK = "Play_ok";
    public const string EVENT_PLAY_ERROR = "Play_error";
    public const string EVENT_PLAY_ILLEGAL = "Play_illegal";
    public const string EVENT_PLAY_FEEDBACK = "Play_feedback";
    public const string EVENT_PLAY_SHUFFLE = "Play_shuffle";
    public const string EVENT_PLAY_BOMB = "Play_bomb";//触发方式:用按钮[BombButton=1][UseStoryMode=True]
    public const string EVENT_PLAY_HINT = "Play_hint";//用按钮[HintButton=2][UseStoryMode=True]
    public const string EVENT_PLAY_FREEHINT = "Play_freehint";//[FreeHintButton=1][UseStoryMode=True]
    /// <summary>
    /// Watch and close record the two different outcomes of the same first-time help page.
    /// </summary>
    public const string EVENT_PLAY_FREEHINT_FIRSTGUIDE_WATCH = "Play_freehint_firstguide_watch";//打开第一次进页面帮助页面[UseStoryMode=True]
    public const string EVENT_PLAY_FREEHINT_FIRSTGUIDE_CLOSE = "Play_freehint_firstguide_close";//打开第一次进页面帮助页面[UseStoryMode=True]
    /// <summary>
    /// Collect and close likewise split the free hint popup's two outcomes.
    /// </summary>
    public const string EVENT_PLAY_FREEHINT_POPUP_COLLECT = "Play_freehint_popup_collect";//Get[UseStoryMode=True]
    public const string EVENT_PLAY_FREEHINT_POPUP_CLOSE = "Play_freehint_popup_close";//关闭[UseStoryMode=True]
    public const string EVENT_PLAY_HEAD_COINS = "Play_head_coins";
    public const string EVENT_PLAY_HEAD_HOWTOPLAY = "Play_head_howtoplay";
    public const string EVENT_PLAY_LUCKSPIN_CLICK = "Play_luckspin_click";//打开
    public const string EVENT_PLAY_LUCKSPIN_TAPTOSTOP = "Play_luckspin_taptostop";//玩大转盘时TAPTOSTOP次数
    public const string EVENT_PLAY_LUCKSPIN_HINT_CLAIM = "Play_luckspin_hint_claim";//按钮数1
    public const string EVENT_PLAY_LUCKSPIN_ADHINT_CLAIM = "Play_luckspin_adhint_claim";//按钮数2
    public const string EVENT_PLAY_LUCKSPIN_COINSPOPUP_BTN_CLICK = "Play_luckspin_coinspopup_btn_click";
	public const string EVENT_PLAY_LUCKSPIN_COINSPOPUP_CLOSE = "Play_luckspin_coinspopup_close";//关闭
    public const string EVENT_PLAY_LUCKSPIN_CLOSE = "Play_luckspin_close";//关闭

    //Page:通关界面
    public const string EVENT_FINISH_CONTINUE = "Finish_continue";//继续按钮
    /// <summary>
    /// This value ends in coin, singular, while EVENT_HOME_COINS and EVENT_PLAY_HEAD_COINS end in
    /// coins.
    /// </summary>
    public const string EVENT_FINISH_HEAD_COIN = "Finish_head_coin";
    public const string EVENT_FINISH_DOUBLE_CLICK = "Finish_double_click";
    public const string EVENT_FINISH_LUCKYSPIN_CLICK = "Finish_luckyspin_click";//触发方式:按钮数
    public const string EVENT_FINISH_LUCKYBOX_CLICK = "Finish_luckybox_click";//触发方式:按钮数
    public const string EVENT_FINISH_OBJECTUPGRADE_BTN_CLICK = "Finish_objectupgrade_btn_click";
    public const string EVENT_FINISH_OBJECTUPGRADE_NO_THXS = "Finish_objectupgrade_no_thxs";
    public const string EVENT_FINISH_OBJECTUPGRADE_CLOSE = "Finish_objectupgrade_close";

    //Page:大转盘界面
    public const string EVENT_LUCKYSPIN_SPINAGAIN = "Luckyspin_spinagain";//触发方式:按钮数
    public const string EVENT_LUCKYSPIN_CLOSE = "Luckyspin_close";//触发方式:按钮数
    public const string EVENT_LUCKYSPIN_OK = "Luckyspin_ok";
    //Page:通关界面已结束关卡
    public const string EVENT_FINISH_ALL_LEVEL_RECOMM_SHOW = "Finish_all_level_recomm_show";
    public const string EVENT_FINISH_ALL_LEVEL_RECOMM_CLICK = "Finish_all_level_recomm_click";
    //Page:通关界面推荐下载
    public const string EVENT_FINISH_RECOMM_SHOW = "Finish_Recomm_show";
    public const string EVENT_FINISH_RECOMM_CLICK = "Finish_Recomm_click";
    public const string EVENT_FINISH_INTERSTITIAL_AD_SHOW = "Finish_interstitial_ad_show";
    /// <summary>
    /// From here the strings stop mirroring the constant names: EVENT_LEVEL_FINISH_AD_SHOW sends
    /// finish_video and EVENT_RATE_US sends rate_us_5, so look these events up by value.
    /// </summary>
    public const string EVENT_LEVEL_FINISH_AD_SHOW = "finish_video";
    public const string EVENT_AD_SHOW = "reward_video";
    public const string EVENT_LOGIN_COUNT = "home_start";
    public const string EVENT_RATE_US = "rate_us_5";
    public const string EVENT_LOGIN_BY_FB = "login_with_fb";

    /// <summary>
    /// The string ends in clk rather than click, so a search for click misses it.
    /// </summary>
    public const string EVENT_IAP_FLOAT_BTN_CLICK = "iap_float_btn_clk";
    
    public const string EVENT_IAP_GUIDE_CLOSE = "iap_guide_close";
    public const string EVENT_IAP_GUIDE_PURCHASE = "iap_guide_purchase";

    /// <summary>
    /// Purchase flow events; success is reported as purchase_ok, not purchase_success.
    /// </summary>
    public const string EVENT_PURCHASE_CLICK = "purchase_click";
    public const string EVENT_PURCHASE_CANCEL = "purchase_cancel";
    public const string EVENT_PURCHASE_SUCCESS = "purchase_ok";

}
