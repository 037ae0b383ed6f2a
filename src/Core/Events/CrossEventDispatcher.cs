/*
 * Routes typed events to prioritized callbacks. Delivery stays consistent when a callback adds or
 * removes listeners, or dispatches the same event type again. Each event type maps to a listener
 * list sorted by descending priority and to a list of cursors. The first cursor is reused for
 * ordinary dispatches, and a nested dispatch of a type already being delivered gets its own
 * temporary cursor. Adding during a dispatch makes running cursors switch to a private copy, so
 * the newcomer waits for the next dispatch. Removing shifts running cursors so that no remaining
 * listener is skipped or repeated.
 */
using System.Collections.Generic;

namespace Core.Events
{
    public class CrossEventDispatcher : ICrossEventDispatcher
    {
        /// <summary>
        /// Null until the first listener is added, and reset to null when the last one is removed;
        /// every method checks for this.
        /// </summary>
        Dictionary<CrossAppEventType, List<Listener>> eventMap;
        /// <summary>
        /// Keeps the same keys as eventMap. Each list's first cursor is permanent; later ones exist
        /// only during nested dispatches.
        /// </summary>
        Dictionary<CrossAppEventType, List<DispatchIterator>> iterators;
        /// <summary>
        /// When set, this is stamped on events as their Target instead of this dispatcher.
        /// </summary>
        ICrossEventDispatcher targetDispatcher;

        public CrossEventDispatcher(ICrossEventDispatcher target = null)
        {
            if (target != null)
            {
                targetDispatcher = target;
            }
        }

        /// <summary>
        /// A null callback is ignored. A callback already registered for this type is also ignored,
        /// even if the priority differs.
        /// </summary>
        public void AddEventListener(CrossAppEventType type, EventListener listener, int priority = 0)
        {
            if (listener == null)
            {
                return;
            }
            if (eventMap == null)
            {
                eventMap = new Dictionary<CrossAppEventType, List<Listener>>();
                iterators = new Dictionary<CrossAppEventType, List<DispatchIterator>>();
            }
            if (eventMap.ContainsKey(type))
            {
                List<Listener> listenerList = eventMap[type];
                int listenCount = listenerList.Count;
                for (int i = 0; i < listenCount; i++)
                {
                    if (listenerList[i].Match(listener))
                    {
                        return;
                    }
                }
                // Running cursors move to a private snapshot first, so the insertion below does
                // not shift what they are walking.
                foreach (var iterator in iterators[type])
                {
                    if (iterator.Active)
                    {
                        iterator.Copy();
                    }
                }
                AddEventListenerByPriority(listenerList, new Listener(listener, priority));
            }
            else
            {
                var listenerList = new List<Listener>();
                listenerList.Add(new Listener(listener, priority));
                eventMap.Add(type, listenerList);

                // The permanent cursor is bound to the live list from the start.
                var iterator = new DispatchIterator(listenerList);
                iterators.Add(type, new List<DispatchIterator>() { iterator });
            }
        }

        public virtual bool HasListener(CrossAppEventType type)
        {
            return eventMap != null && eventMap.ContainsKey(type);
        }

        public virtual void RemoveAllEventListeners()
        {
            eventMap = null;
            iterators = null;
        }

        /// <summary>
        /// With a callback, only that one is removed; with null, every listener of the type is
        /// removed.
        /// </summary>
        public virtual void RemoveEventListener(CrossAppEventType type, EventListener listener = null)
        {
            if (eventMap == null || !eventMap.ContainsKey(type))
            {
                return;
            }
            List<Listener> listenerList = eventMap[type];
            if (listenerList == null)
            {
                return;
            }
            var listenIterators = iterators[type];
            int listenCount = listenerList.Count;
            if (listener != null)
            {
                for (int i = 0; i < listenCount; i++)
                {
                    if (listenerList[i].Match(listener))
                    {
                        foreach (var iterator in listenIterators)
                        {
                            // Cursors are told before the list changes so they can adjust their
                            // position; idle cursors ignore the call.
                            iterator.Remove(listenerList[i], i);
                        }
                        listenerList.RemoveAt(i);
                        break;
                    }
                }
                // A type left with no listeners is dropped completely, so HasListener turns false.
                if (listenerList.Count == 0)
                {
                    eventMap.Remove(type);
                    iterators.Remove(type);
                }
            }
            else
            {
                // Walks backward so each index passed to the cursors is still valid when RemoveAt
                // runs.
                for (int i = listenCount - 1; i >= 0; i--)
                {
                    foreach (var iterator in listenIterators)
                    {
                        iterator.Remove(listenerList[i], i);
                    }
                    listenerList.RemoveAt(i);
                }
                eventMap.Remove(type);
                iterators.Remove(type);
            }
            if (eventMap.Count == 0)
            {
                eventMap = null;
                iterators = null;
            }
        }

        /// <summary>
        /// Delivers synchronously in priority order. A null event or a type with no listeners does
        /// nothing.
        /// </summary>
        public virtual void DispatchEvent(CrossAppEvent evt)
        {
            if (eventMap == null || evt == null)
            {
                return;
            }
            var type = evt.Type;
            if (!eventMap.ContainsKey(type))
            {
                return;
            }
            List<Listener> listeners = eventMap[type];
            // A Target that is already set is kept.
            if (evt.Target == null)
            {
                if (targetDispatcher != null)
                {
                    evt.Target = this.targetDispatcher;
                }
                else
                {
                    evt.Target = this;
                }
            }
            var iteratorList = iterators[type];
            var iterator = iteratorList[0];
            // The permanent cursor is busy only when this call is nested inside a listener of the
            // same type, so the inner pass gets a fresh cursor.
            if (iterator.Active)
            {
                iterator = new DispatchIterator(listeners);
                iteratorList.Add(iterator);
            }
            iterator.Start();
            while (iterator.HasNext())
            {
                Listener listener = iterator.Next();
                if (listener != null)
                {
                    listener.Callback(evt);
                    // StopPropagation called from a callback ends delivery after that callback
                    // returns.
                    if (evt.IsCancelNow)
                    {
                        break;
                    }
                }
            }
            iterator.Stop();
            // Temporary cursors are discarded. The permanent one is rebound to the live list,
            // dropping any snapshot, and rewound for the next dispatch.
            if (iterator != iteratorList[0])
            {
                iteratorList.Remove(iterator);
            }
            else
            {
                iterator.Reset(listeners);
            }
        }
        /// <summary>
        /// Inserts before the first listener with strictly lower priority, so higher numbers run
        /// first and equal priorities keep add order. For example, adding priority 3 to [5, 3, 0]
        /// gives [5, 3, new 3, 0].
        /// </summary>
        private void AddEventListenerByPriority(List<Listener> listeners, Listener listener)
        {
            int count = listeners.Count;
            int index = count;
            for (int i = 0; i < count; i++)
            {
                if (listeners[i].Priority < listener.Priority)
                {
                    index = i;
                    break;
                }
            }
            listeners.Insert(index, listener);
        }
    }

    /// <summary>
    /// Cursor over one type's listener list. While Active it may swap to a snapshot, and Remove
    /// keeps its index pointing at the next unvisited listener.
    /// </summary>
    class DispatchIterator
    {
        public bool Active { get; private set; }

        List<Listener> list;
        int index;
        /// <summary>
        /// True once the cursor walks a private snapshot instead of the live list.
        /// </summary>
        bool isCopy;

        public DispatchIterator(List<Listener> list)
        {
            Active = false;
            Reset(list);
        }
        public void Reset(List<Listener> list)
        {
            this.list = list;
            this.isCopy = false;
            this.index = 0;
        }

        /// <summary>
        /// Snapshots at most once per pass, because later additions already miss the existing
        /// snapshot.
        /// </summary>
        public void Copy()
        {
            if (!isCopy)
            {
                list = new List<Listener>(list);
                isCopy = true;
            }
        }
        public bool HasNext()
        {
            return index < list.Count;
        }

        public Listener Next()
        {
            return list[index++];
        }

        public void Remove(Listener listener, int listIndex)
        {
            if (!Active)
            {
                return;
            }
            // On a snapshot the listener is found by reference, since its index in the live list
            // may differ.
            if (isCopy)
            {
                int count = list.Count;
                for (int i = 0; i < count; i++)
                {
                    if (list[i] == listener)
                    {
                        if (i < this.index)
                        {
                            this.index--;
                        }
                        list.RemoveAt(i);
                        return;
                    }
                }
                return;
            }
            // On the live list, removing an entry already visited shifts later ones down, so the
            // index steps back. For example, with [A, B, C] and index 2, removing B at 1 leaves
            // index 1, still pointing at C.
            if (listIndex < this.index)
            {
                this.index--;
            }
        }

        public void Start()
        {
            Active = true;
        }

        public void Stop()
        {
            Active = false;
        }
    }

    /// <summary>
    /// Pairs a callback with its sort priority; matching uses delegate equality only, not priority.
    /// </summary>
    class Listener
    {
        public EventListener Callback;

        public int Priority;

        public Listener(EventListener callback, int priority)
        {
            this.Callback = callback;
            this.Priority = priority;
        }

        public bool Match(EventListener callback)
        {
            return this.Callback == callback;
        }
    }
}
