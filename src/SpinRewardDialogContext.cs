/// <summary>
/// Dialog context that passes null message tracking to its base constructor.
/// </summary>
public class SpinRewardDialogContext : DialogContext
{
    public SpinRewardDialogContext() : base((MessageTracking)null)
    {
    }
}
