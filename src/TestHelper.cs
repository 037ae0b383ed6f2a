/*
 * Answers the A/B test questions that depend on which group the platform put the player in.
 * IsHardLevel: players in level test group 2 (variant B, numbered as in TestStrategy) play the
 * hard versions of the early levels. The IAP guide, a timed offer, is for players in the platform's
 * "hill" group. Its offer is the platform's test config, a JSON object with the keys sku, price,
 * old_price, coins, hints, limit_time (hours), off and title; with no config there is no offer and
 * the guide is not shown. Whether it is due is IapStrategy's rule for the home page or for levels.
 */
using SimpleJSON;

public static class TestHelper
{
    private const int HardLevelGroup = 2;

    public static bool IsHardLevel()
    {
        AndroidAPI androidAPI = Reg.PlatformAPI as AndroidAPI;
        return androidAPI != null && androidAPI.GetLevelTestGroup() == HardLevelGroup;
    }

    public static bool ShouldShowIAPGuide(bool isHome)
    {
        if (!Reg.PlatformAPI.IsHill() || GetIAPGuidePayableUnit() == null)
        {
            return false;
        }
        return isHome ? IapStrategy.ShowShowHomeHillGuide() : IapStrategy.ShouldShowHillGuide();
    }

    public static PayableUnit GetIAPGuidePayableUnit()
    {
        string configText = Reg.PlatformAPI.GetTestConfig();
        if (string.IsNullOrEmpty(configText))
        {
            return null;
        }
        JSONNode config = JSON.Parse(configText);
        if (config == null || string.IsNullOrEmpty(config["sku"]))
        {
            return null;
        }
        return PayableUnit.Create(config["sku"], config["price"].AsFloat, config["old_price"].AsFloat,
            config["coins"].AsInt, config["hints"].AsInt, config["limit_time"].AsInt, config["off"].AsInt,
            config["title"]);
    }
}
