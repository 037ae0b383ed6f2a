using System;
using System.Collections.Generic;

/// <summary>
/// The extra words of a level that the answer guide may point out.
/// </summary>
[Serializable]
public class ExtraWordGuideVO
{
    public int Level;
    public List<string> ExtraWords;
}
