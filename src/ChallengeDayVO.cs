using System;
using System.Collections.Generic;

/// <summary>
/// One day of the daily challenge; its levels' ids are their order in the day.
/// </summary>
[Serializable]
public class ChallengeDayVO
{
    public int day;
    public List<LevelVO> Levels;
}
