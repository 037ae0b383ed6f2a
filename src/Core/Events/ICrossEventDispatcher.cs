/*
 * Contract to add listeners per event type with a priority, remove one or all of them, check
 * whether a type has listeners, and dispatch events; priority defaults to 0.
 */
namespace Core.Events
{
    public interface ICrossEventDispatcher
    {
        void AddEventListener(CrossAppEventType type, EventListener listener, int priority = 0);

        void RemoveEventListener(CrossAppEventType type, EventListener listener = null);

        void RemoveAllEventListeners();

        void DispatchEvent(CrossAppEvent evt);

        bool HasListener(CrossAppEventType type);
    }
}
