/*
 * Keeps a list of listeners for each event type, each listener named by method name and target
 * object, and calls them by reflection when an event is dispatched. Removing a listener only nulls
 * its slot, so a removal during a dispatch does not shift the list being walked. The next dispatch
 * of that type packs the live listeners to the front and trims the nulls. Disposing removes
 * everything and drops the table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class AppEventDispatcher : IDisposable
{
    protected Dictionary<AppEventType, List<ListenerContext>> eventListners;

    /// <summary>
    /// IgnoreCase lets handler names match regardless of case, and private, static and instance
    /// methods are all found.
    /// </summary>
    protected readonly BindingFlags bindingFlags = BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public string Name { get; protected set; }

    public AppEventDispatcher(string name)
    {
        Name = name;
        eventListners = new Dictionary<AppEventType, List<ListenerContext>>();
    }

    ~AppEventDispatcher()
    {
        Dispose(false);
    }

    /// <summary>
    /// Adding the same method, target and static flag twice is ignored, so each registration is
    /// called once per dispatch. For a static listener, context must be the Type that declares the
    /// method.
    /// </summary>
    public void AddEventListener(AppEventType type, string method, object context, bool isStatic = false)
    {
        if (eventListners == null)
        {
            eventListners = new Dictionary<AppEventType, List<ListenerContext>>();
        }
        List<ListenerContext> items;
        if (eventListners.TryGetValue(type, out items))
        {
            if (!items.Exists(x => x != null && x.Equals(method, context, isStatic)))
            {
                items.Add(new ListenerContext { method = method, context = context, isStatic = isStatic });
            }
        }
        else
        {
            eventListners[type] = new List<ListenerContext> { new ListenerContext { method = method, context = context, isStatic = isStatic } };
        }
    }

    /// <summary>
    /// With method null, every listener of that type is removed whatever its target; otherwise only
    /// the first exact match is removed.
    /// </summary>
    public void RemoveEventListener(AppEventType type, string method = null, object context = null, bool isStatic = false)
    {
        if (eventListners == null)
        {
            return;
        }
        List<ListenerContext> items;
        if (eventListners.TryGetValue(type, out items))
        {
            if (method != null)
            {
                int index = items.FindIndex(x => x != null && x.Equals(method, context, isStatic));
                if (index >= 0)
                {
                    items[index] = null;
                }
            }
            else
            {
                for (int i = 0, count = items.Count; i < count; i++)
                {
                    items[i] = null;
                }
            }
        }
    }

    public void RemoveAllEventListeners()
    {
        if (eventListners == null)
        {
            return;
        }
        foreach (var pair in eventListners)
        {
            RemoveEventListener(pair.Key);
        }
        eventListners.Clear();
    }

    public void DispatchEvent<T>(T evt) where T : AppEvent
    {
        AppEventType type = evt.Type;
        List<ListenerContext> items;
        if (eventListners.TryGetValue(type, out items))
        {
            int count = 0;
            int i;
            // Captured once, so listeners added during this dispatch are not called until the next
            // one; the tail copy below keeps them.
            int itemCount = items.Count;
            for (i = 0; i < itemCount; i++)
            {
                var listener = items[i];
                if (listener != null)
                {
                    // Live listeners slide down over earlier nulls. Example: [A, null, B] becomes
                    // [A, B, null], and the tail step then trims it to [A, B].
                    if (count != i)
                    {
                        items[count] = listener;
                        items[i] = null;
                    }
                    var targetType = listener.isStatic ? (listener.context as Type) : (listener.context.GetType());
                    // If no method of that name exists, GetMethod returns null and this call
                    // throws; an exception inside a handler reaches the caller wrapped by Invoke
                    // and stops the rest of the dispatch.
                    targetType.GetMethod(listener.method, bindingFlags).Invoke(listener.isStatic ? null : listener.context, new object[] { evt });

                    count++;
                    // Returning here skips compaction, so nulls stay until a later dispatch.
                    if (evt.StopsImmediatePropagation)
                    {
                        return;
                    }
                }
            }
            // Runs only when nulls were found: it copies any entries added during the dispatch
            // down, then removes the leftover tail.
            if (count != i)
            {
                itemCount = items.Count;
                while (i < itemCount)
                {
                    items[count++] = items[i++];
                }

                items.RemoveRange(count, itemCount - count);
            }
        }
    }

    public void DispatchEvent<T>(AppEventType type, T data)
    {
        DispatchEvent(new AppEvent<T>(type, data));
    }

    public void DispatchEvent(AppEventType type)
    {
        DispatchEvent(new AppEvent(type));
    }

    public void DispatchEvent<T, U>(AppEventType type, T first, U second)
    {
        DispatchEvent(new AppEvent<T, U>(type, first, second));
    }

    public void DispatchEvent<T, U, X>(AppEventType type, T first, U second, X third)
    {
        DispatchEvent(new AppEvent<T, U, X>(type, first, second, third));
    }

    private bool disposed;

    #region IDisposable implementation

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The finalizer passes false and only drops the table; the disposed flag makes repeat calls do
    /// nothing.
    /// </summary>
    public void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing)
        {
            RemoveAllEventListeners();
        }
        eventListners = null;
        disposed = true;
    }

    #endregion

    protected class ListenerContext
    {
        public string method;
        public object context;
        public bool isStatic;

        public bool Equals(string otherMethod, object otherContext, bool otherIsStatic)
        {
            // Targets are compared by reference and names case-sensitively, unlike the
            // case-insensitive method lookup in DispatchEvent.
            return context == otherContext && isStatic == otherIsStatic && string.Compare(method, otherMethod) == 0;
        }
    }
}
