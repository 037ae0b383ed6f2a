using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The known words of one length (Levels/words_N).
/// </summary>
public class WordListVO : ScriptableObject
{
    public List<string> Words;
}
