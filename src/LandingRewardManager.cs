/*
 * Builds the fixed seven-day login reward table: coins rising from 45 to 120 on days 1, 2, 4, 5
 * and 6, and bombs on day 3 (two) and day 7 (three). A new list of new entries is made on every
 * call, so each caller gets its own copy to hold or change.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandingRewardManager : MonoBehaviour
{
    public static List<LandingRewardInfo> GetAllLandingRewardInfos()
    {
        var infos = new List<LandingRewardInfo>();
        // Index runs 1 to 7 in list order, so infos[n - 1].Index equals n.
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 45,
            Index = 1
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 60,
            Index = 2
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Bomb,
            Count = 2,
            Index = 3
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 80,
            Index = 4
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 100,
            Index = 5
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Coin,
            Count = 120,
            Index = 6
        });
        infos.Add(new LandingRewardInfo
        {
            ItemType = LandingRewardType.Bomb,
            Count = 3,
            Index = 7
        });
        
        return infos;
    }
}
