using UnityEngine;
using static Reg;

/// <summary>
/// Carries the level order and last-level flag, fixed at construction, along with ad objects and a
/// collectable that can be replaced later; the constructor does not set PreCollectableObject.
/// </summary>
public class LevelClearDialogContext : DialogContext
{
	public int LevelOrder { get; private set; }
	public bool IsLastLevel { get; private set; }
    public FloatVideoAd FloatVideoAd { get; set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }
    public ICollectable PreCollectableObject { get; set; }

    public LevelClearDialogContext(int levelOrder, bool isLastLevel,FloatVideoAd floatVideoAd,InHouseAdLargeImg inHouseAdLargeImg, MessageTracking from = null) : base(from)
	{
		LevelOrder = levelOrder;
		IsLastLevel = isLastLevel;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
	}
}
