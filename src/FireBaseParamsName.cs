public static class FireBaseParamsName
{
    /// <summary>
    /// 关卡名
    /// </summary>
    public const string PARAMS_LEVEL_NAME = "level_name";

    /// <summary>
    /// 非法单词次数
    /// </summary>
    public const string PARAMS_ILLEGAL_COUNT = "illegal";

    /// <summary>
    /// 尝试次数
    /// </summary>
    public const string PARAMS_WRONG_COUNT = "wrong";

    /// <summary>
    /// 使用hint次数
    /// </summary>
    public const string PARAMS_USE_HINT_COUNT = "use_hint_count";

    /// <summary>
    /// 使用bomb次数
    /// </summary>
    public const string PARAMS_USE_BOMB_COUNT = "use_bomb_count";

    /// <summary>
    /// 当前玩家属于哪个测试组
    /// </summary>
    public const string PARAMS_GAME_PLAY_TEST = "game_play_test";

    /// <summary>
    /// 开启Btn的页面名
    /// </summary>
    public const string PARAMS_PAGE = "page";

    /// <summary>
    /// Btn名
    /// </summary>
    public const string PARAMS_CLICK_NAME = "click_name";

	
	public const string PARAMS_LEVEL_INFO = "level_info";
	public const string PARAMS_INFO = "info";
}
