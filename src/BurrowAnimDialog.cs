/*
 * Opens the burrow transition scene: after the base drama setup, it slides the scene background
 * and hides the light when the current level's item is the candle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

public class BurrowAnimDialog : DramaDialog
{
    [SerializeField]
    private RectTransform scengBg;

    [SerializeField]
    private GameObject light;

    public override DialogType DialogType
    {
        get { return DialogType.BurrowAnimDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        DoBgTranstion();

        // The item is resolved from currentLevelOrder, and the name must match "CANDLE" exactly,
        // including case.
        var item = ObjectManager.GetItemVoById(ObjectManager.GetItemId(currentLevelOrder));

        if (item.Name == "CANDLE")
        {
            light.gameObject.SetActive(false);
        }
    }

    private void DoBgTranstion()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);
        // Moves the background to local x = 8 over 0.2 s with a quadratic ease-in, appended to the
        // inherited tweener.
        tweener.Append(scengBg.transform.DOLocalMoveX(8, 0.2f).SetEase(Ease.InQuad));
    }
}
