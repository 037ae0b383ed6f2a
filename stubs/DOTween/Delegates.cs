// Stand-in for DOTween's delegate types: TweenCallback (DG.Tweening) and DOGetter/DOSetter (DG.Tweening.Core).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
