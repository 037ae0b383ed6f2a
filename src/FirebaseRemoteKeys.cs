/// <summary>
/// Holds remote key strings in groups of three sharing a short code such as lfz: an on/off key
/// ending in _on, a value key starting evt_fb_ and a value key starting evt_aw_. The last two
/// groups have only the _on key.
/// </summary>
public static class FirebaseRemoteKeys
{
    public const string KEY_FB_LEVEL_FINISH_LOG_ENABLE = "evt_fb_lfz_on";
    public const string KEY_FB_LEVEL_FINISH_VALUE = "evt_fb_lfz";
    public const string KEY_ADWORDS_LEVEL_FINISH_VALUE = "evt_aw_lfz";

    public const string KEY_FB_HIGH_LEVEL_FINISH_LOG_ENABLE = "evt_fb_lf4_on";
    public const string KEY_FB_HIGH_LEVEL_FINISH_VALUE = "evt_fb_lf4";
    public const string KEY_ADWORDS_HIGH_LEVEL_FINISH_VALUE = "evt_aw_lf4";

    public const string KEY_LOGIN_FB_LOG_ENABLE = "evt_fb_hsi_on";
    public const string KEY_LOGIN_FB_VALUE = "evt_fb_hsi";
    public const string KEY_ADWORDS_LOGIN_VALUE = "evt_aw_hsi";

    public const string KEY_FB_VIDEO_AD_ENABLE = "evt_fb_fvi_on";
    public const string KEY_FB_VIDEO_AD_VALUE = "evt_fb_fvi";
    public const string KEY_ADWORDS_VIDEO_AD_VALUE = "evt_aw_fvi";

    /// <summary>
    /// The second and third video groups use codes rv1 and rv2, so each constant's trailing digit
    /// is one above its key's digit.
    /// </summary>
    public const string KEY_FB_VIDEO_AD_ENABLE2 = "evt_fb_rv1_on";
    public const string KEY_FB_VIDEO_AD_VALUE2 = "evt_fb_rv1";
    public const string KEY_ADWORDS_VIDEO_AD_VALUE2 = "evt_aw_rv1";

    public const string KEY_FB_VIDEO_AD_ENABLE3 = "evt_fb_rv2_on";
    public const string KEY_FB_VIDEO_AD_VALUE3 = "evt_fb_rv2";
    public const string KEY_ADWORDS_VIDEO_AD_VALUE3 = "evt_aw_rv2";
	
	/// <summary>
	/// The login count group uses code hsv, separate from the login group's hsi, so the two are
	/// switched and valued independently.
	/// </summary>
	public const string KEY_LOGIN_COUNT_FB_LOG_ENABLE = "evt_fb_hsv_on";
    public const string KEY_LOGIN_COUNT_FB_VALUE = "evt_fb_hsv";
    public const string KEY_ADWORDS_LOGIN_COUNT_VALUE = "evt_aw_hsv";

    public const string KEY_FB_RATEUS_ENABLE = "evt_fb_ruf_on";

    public const string KEY_FB_FBLOGIN_ENABLE = "evt_fb_fbl_on";
	

}
