// Stand-in for UnityEngine.EventSystems.BaseEventData: the event that handlers receive.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
