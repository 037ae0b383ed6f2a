using System;

/// <summary>
/// One level of the level lists: its answer, the letters it gives, its tips and the dramas it
/// triggers.
/// </summary>
[Serializable]
public class LevelVO
{
    public int Id;
    public string Answer;
    public string Tips;
    public string Hint;
    public string GiveLetters;
    public int LettersNum;
    public bool KeepLetters;
    public string RewardLetters;
    public string Exp;
    public string SceneDramaTag;
    public string ProgressDramaTag;

    public int LengthOfAnswer
    {
        get
        {
            if (!string.IsNullOrEmpty(Answer))
            {
                return Answer.Length;
            }
            return 0;
        }
    }
}
