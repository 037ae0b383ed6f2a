/*
 * Holds the reward settings in a context object and opens them as a stacked dialog that plays the
 * diamond-flying animation. Initialize starts the coins at the requested position and schedules
 * the dialog to close after 2 s. Closing, whether automatic or by button, credits any diamonds the
 * coins have not yet credited. The static AddDiamonds overloads fill in defaults for the position
 * and the icon count.
 */
using UnityEngine;
using DG.Tweening;

public class AddDiamondsDialogContext : DialogContext
{
    public int DiamondCount { get; private set; }

    public Vector3 InitPos { get; private set; }

    public TweenCallback CallBack { get; private set; }

    /// <summary>
    /// The value -1 means no explicit icon count was given.
    /// </summary>
    public int ShowDiamondCount { get; private set; }


    public AddDiamondsDialogContext(int diamondCount, Vector3 initPos, int showDiamondCount = -1, TweenCallback callback = null) : base((MessageTracking)null)
    {
        DiamondCount = diamondCount;
        InitPos = initPos;
        CallBack = callback;
        ShowDiamondCount = showDiamondCount;
    }
}

public class AddDiamondsDialog : DialogBase<AddDiamondsDialogContext>
{
    [SerializeField]
    AddDimondsAni coin;

    public override DialogType DialogType
    {
        get { return global::DialogType.AddDiamondsAnimate_2; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Coins are created before the position is set, so they start as children of the coin
        // object and move with it.
        coin.Creat(dialogContext.DiamondCount, dialogContext.CallBack, dialogContext.ShowDiamondCount);
        // Only x and y are copied, so the coin object keeps its own depth.
        coin.transform.position = new Vector3(dialogContext.InitPos.x, dialogContext.InitPos.y, coin.transform.position.z);
        // The dialog closes automatically after 2 seconds if the player does not close it first.
        Invoke("Close", 2);
    }

    protected override void WillClose()
    {
        // Cancels the pending automatic Close so that a button close does not trigger a second
        // one.
        CancelInvoke();
        // Credits the diamonds if no coin has reached the counter yet; because AddDiamond zeroes
        // its total, diamonds are never credited twice.
        coin.AddDiamond();
        base.WillClose();
    }

    public void OnCloseClick()
    {
        SoundHelper.Button();
        Close();
    }

    public static void AddDiamonds(int diamonds, TweenCallback callback = null)
    {
        // Every overload uses the STACK option, and Vector3.zero is used as the start position
        // where none is given.
        DialogManager.ShowDialog(global::DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, Vector3.zero, -1, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, int showDiamondCount, TweenCallback callback = null)
    {
        DialogManager.ShowDialog(global::DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, Vector3.zero, showDiamondCount, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, Vector3 initPos, TweenCallback callback = null)
    {
        DialogManager.ShowDialog(global::DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, initPos, -1, callback), DialogShowOption.STACK);
    }

    public static void AddDiamonds(int diamonds, int showDiamondCount,Vector3 initPos, TweenCallback callback = null)
    {
        DialogManager.ShowDialog(global::DialogType.AddDiamondsAnimate_2, new AddDiamondsDialogContext(diamonds, initPos, showDiamondCount, callback), DialogShowOption.STACK);
    }
}
