/*
 * Defines a reward dialog and the context that carries its coin and hint counts. The dialog adds
 * its button listeners in Initialize and clears them in Dispose. Both buttons close the dialog and
 * then run the reward step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class VIPDailyRewardDialogContext : DialogContext
{
    public int Coins { get; private set; }
    public int Hints { get; private set; }

    public VIPDailyRewardDialogContext(int coins, int hint)
        : base((MessageTracking)null)
    {
        Coins = coins;
        Hints = hint;
    }
}

[RequireComponent(typeof(SpringAction))]
public class VIPDailyRewardDialog : DialogBase<VIPDailyRewardDialogContext>
{
    [SerializeField] Button collectButton;
    [SerializeField] Button closeButton;
    [SerializeField] Text coinText;
    [SerializeField] Text hintText;

    public override DialogType DialogType
    {
        get { return DialogType.VIPDailyRewardDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        collectButton.onClick.AddListener(OnColllectClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    public override void Dispose()
    {
        base.Dispose();
        
        // RemoveAllListeners clears every listener on the button, including any added outside
        // Initialize.
        collectButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Has the same body as OnCloseClicked, so either way out of the dialog closes it first and
    /// then goes through OnReward.
    /// </summary>
    private void OnColllectClicked()
    {
        Close();
        OnReward();
    }

    private void OnCloseClicked()
    {
        Close();
        OnReward();
    }

    private void OnReward()
    {
    }

    private void LogReward()
    {
    }
}
