using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level list asset (Levels/GameLevels, Levels/HardGameLevels).
/// </summary>
public class GameLevelVOList : ScriptableObject
{
    public List<LevelVO> Levels;
}
