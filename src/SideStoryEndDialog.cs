/*
 * Shows the end of the side story. Clicking continue runs a blind transition into the game scene.
 * The click listener is removed as the dialog begins to close.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideStoryEndDialog : DialogBase<DramaContext>
{

    [SerializeField] private Button continueButton;

    public override DialogType DialogType => DialogType.SideStoryEndDialog;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        continueButton.onClick.AddListener(OnContinueClicked);
    }

    void OnContinueClicked()
    {
        SceneNavigator.ShowTransation(() => { SceneNavigator.GoGame(TransitionType.None, null); }, TransitionType.Blind);
    }

    protected override void WillClose()
    {
        continueButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
    }

    /// <summary>
    /// Closing finishes at once, with no close animation.
    /// </summary>
    protected override void DoCloseAction()
    {
        DidClose();
    }
}
