using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The extra-word guide asset (Levels/ExtraWordGuide).
/// </summary>
public class ExtraWordGuideVOList : ScriptableObject
{
    public List<ExtraWordGuideVO> ExtraWordGuides;
}
