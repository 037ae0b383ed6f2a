/*
 * Reward entry pairing a LandingRewardType with a count and an index.
 */
using System;
using UnityEngine;

public struct LandingRewardInfo
{
    public LandingRewardType ItemType;
    public Int32 Count;
    public Int32 Index;
}
