public class AppEvent
{
    public AppEventType Type { get; protected set; }

    public bool StopsImmediatePropagation { get; private set; }

    public AppEvent(AppEventType type)
    {
        Type = type;
    }

    public void StopImmediatePropagation()
    {
        StopsImmediatePropagation = true;
    }
}

public class AppEvent<T> : AppEvent
{
    public T Data { get; protected set; }

    public AppEvent(AppEventType type, T data = default(T))
        : base(type)
    {
        Data = data;
    }
}

public class AppEvent<T, U> : AppEvent
{
    public T First { get; protected set; }
    public U Second { get; protected set; }

    public AppEvent(AppEventType type, T first, U second)
        : base(type)
    {
        First = first;
        Second = second;
    }
}

/// <summary>
/// Carries three typed values along with an event type; they are set once at construction and are
/// read-only from outside.
/// </summary>
public class AppEvent<T, U, X> : AppEvent
{
    public T First { get; protected set; }

    public U Second { get; protected set; }

    public X Third { get; protected set; }

    public AppEvent(AppEventType type, T first, U second, X third) : base(type)
    {
        First = first;
        Second = second;
        Third = third;
    }
}
