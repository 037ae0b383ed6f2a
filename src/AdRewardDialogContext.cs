/*
 * Carries the diamond amount, the multiplier, the lucky-spin result and a lucky-spin flag for the
 * ad-reward dialog. The flag is not set by the constructor, so it is false until the caller sets
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdRewardDialogContext : DialogContext
{
    public int Diamonds { get; private set; }

    public int Multiplier { get; private set; }

    public LuckySpinResult Result { get; private set; }

    public bool ShouldLaunchLuckySpin;

    public AdRewardDialogContext(int diamonds, int multiplier, LuckySpinResult result, MessageTracking from = null) : base(from)
    {
        Diamonds = diamonds;
        Multiplier = multiplier;
        Result = result;
    }
}
