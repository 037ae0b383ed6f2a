// Stand-in for UnityEngine.KeyCode: Unity's key codes with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha1 = 49,
        Alpha2 = 50,
        Mouse0 = 323
    }
}
