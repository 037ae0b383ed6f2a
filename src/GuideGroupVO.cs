using System;
using System.Collections.Generic;

/// <summary>
/// A guide group: its steps in order of id, its end step and the group that follows it.
/// </summary>
[Serializable]
public class GuideGroupVO
{
    public string Key;
    public string Type;
    public int EndStepId;
    public string NextKey;
    public List<GuideStepVO> Steps;

    public GuideStepVO GetStep(int stepId)
    {
        return Steps.Find(x => x.Id == stepId);
    }

    /// <summary>
    /// The first step after the given step id; the last step when none follows.
    /// </summary>
    public GuideStepVO GetNextStep(int stepId)
    {
        foreach (var step in Steps)
        {
            if (step.Id > stepId)
            {
                return step;
            }
        }
        return Steps[Steps.Count - 1];
    }

    public bool HasNext()
    {
        return !string.IsNullOrEmpty(NextKey);
    }
}
