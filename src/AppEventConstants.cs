/*
 * String constants naming the analytics events for purchases, level completion, videos, login and
 * rating. Each value is a Facebook SDK standard event name, and several actions reuse a standard
 * name whose wording differs from the constant's label.
 */
using UnityEngine;

public class AppEventConstants
{
    public const string EVENT_PURCHASE_CLICK = "fb_mobile_initiated_checkout";
    public const string EVENT_PURCHASE_SUCCESS = "fb_mobile_purchase";
    public const string EVENT_PURCHASE_FAILURE = "fb_mobile_purchase_failed";
    public const string EVENT_NAME_LEVEL_FINISH = "fb_mobile_level_achieved";
    public const string EVENT_NAME_HIGH_LEVEL_FINISH = "fb_mobile_spent_credits";
    public const string EVENT_LEVEL_FINISH_VIDEO = "fb_mobile_add_to_wishlist";
    public const string EVENT_VIDEO_SHOWN1 = "fb_mobile_achievement_unlocked";
    public const string EVENT_VIDEO_SHOWN2 = "fb_mobile_search";
    public const string EVENT_LOGIN = "fb_mobile_add_to_cart";
    public const string EVENT_RATE_US = "fb_mobile_rate";
}
