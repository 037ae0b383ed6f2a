/// <summary>
/// Dialog context that carries a coin amount and a free-coins type, with no tracking origin.
/// </summary>
public class FreeCoinsClamDialogContext : DialogContext
{
    public int coins { get; set; }

    public FreeCoinsType type { get; set; }

    public FreeCoinsClamDialogContext()
        : base((MessageTracking)null)
    {
    }
}
