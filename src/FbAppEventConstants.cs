/*
 * Maps game milestones to standard Facebook mobile app event name strings, used as compile-time
 * constants.
 */
using UnityEngine;

public class FbAppEventConstants
{
    public const string EVENT_LEVEL_WIN_50 = "fb_mobile_level_achieved" ;
    /// <summary>
    /// The level-100 win reuses the standard spent-credits event name rather than a custom one.
    /// </summary>
    public const string EVENT_LEVEL_WIN_100 = "fb_mobile_spent_credits" ;
    public const string EVENT_DOUBLE_REWARD = "fb_mobile_add_to_wishlist" ;
    public const string EVENT_LEVEL_REWARD = "fb_mobile_tutorial_completion" ;
    public const string EVENT_HOME_START = "fb_mobile_complete_registration" ;
}
