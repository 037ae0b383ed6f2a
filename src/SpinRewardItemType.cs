/// <summary>
/// Spin prize kinds, plus SpinRewardItemValue pairing a kind with an int amount and a float chance.
/// </summary>
public enum SpinRewardItemType
{
    CoinPack,
    EscapeObject,
    RemoveAds,
    
    Random,
    Empty,//空奖。用于设置百分机会
}

public struct SpinRewardItemValue
{
    public SpinRewardItemType itemType;
    public int itemValue;
    public float chance;
}
