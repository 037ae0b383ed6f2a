// Stand-in for UnityEngine.UI.GraphicRaycaster: marks a canvas whose graphics take pointer input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
