using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main story asset (Levels/GameChapters): its chapters and its number of levels.
/// </summary>
public class GameVO : ScriptableObject
{
    public List<ChapterVO> Chapters;
    public int NumberOfLevels;
}
