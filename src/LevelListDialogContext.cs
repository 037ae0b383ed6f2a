/// <summary>
/// Dialog context that records, at construction, whether the level list concerns the final level.
/// </summary>
public class LevelListDialogContext : DialogContext
{
    public bool IsFinalLevel
    {
        get;
        private set;
    }

    public LevelListDialogContext(bool isFinalLevel, string from = null)
        : base(from)
    {
        this.IsFinalLevel = isFinalLevel;
    }
}
