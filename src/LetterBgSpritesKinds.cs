using System;

/// <summary>
/// The button state sprites of one letter background kind (indexed by LetterBgKinds).
/// </summary>
[Serializable]
public class LetterBgSpritesKinds
{
    public ButtonStateSprites[] stateBgSprites;
}
