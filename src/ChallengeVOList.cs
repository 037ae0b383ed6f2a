using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily challenge asset (Levels/ChallengeLevels): its days, each with its levels.
/// </summary>
public class ChallengeVOList : ScriptableObject
{
    public int NumDays;
    public List<ChallengeDayVO> Days;
}
