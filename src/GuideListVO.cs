using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guide asset (Guide/Guide): every guide group.
/// </summary>
public class GuideListVO : ScriptableObject
{
    public List<GuideGroupVO> Groups;
}
