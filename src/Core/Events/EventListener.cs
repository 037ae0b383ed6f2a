/*
 * Delegate for handlers that take one CrossAppEvent and return nothing.
 */
namespace Core.Events {
    public delegate void EventListener(CrossAppEvent evt);
}
