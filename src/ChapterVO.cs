using System;
using System.Collections.Generic;

/// <summary>
/// One chapter of the main story: its texts, its first level order and the level ids it holds.
/// </summary>
[Serializable]
public class ChapterVO
{
    public int Index;
    public string Name;
    public string Finish;
    public string Task;
    public List<string> NPCSay;
    public List<string> PlayerSay;
    public int StartLevelOrder;
    public List<int> Levels;
}
