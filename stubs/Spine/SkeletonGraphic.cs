// Stand-in for Spine.Unity (the Spine runtime's Unity components): src only imports the namespace, so it holds just the UI skeleton component, which draws nothing.
namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
    }
}
