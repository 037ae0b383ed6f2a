using UnityEngine;

public enum SkuType
{
    Invalid,
    RemoveAds, // 去广告
    Price, //价格相关
}
