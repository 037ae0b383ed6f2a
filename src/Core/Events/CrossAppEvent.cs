/*
 * Carries an event type and one untyped payload. Dispatchers stamp its Target and check its stop
 * flag after each listener.
 */
namespace Core.Events
{
	public class CrossAppEvent
	{
		public static CrossAppEvent Create<T> (CrossAppEventType type, T value = default (T))
		{
			return new CrossAppEvent (type) {value = value};
		}

		public CrossAppEventType Type { get; private set; }

		internal bool IsCancelNow;
		internal ICrossEventDispatcher Target;
		private object value;

		public CrossAppEvent (CrossAppEventType type)
		{
			Type = type;
		}

		public virtual CrossAppEvent Clone ()
		{
			return new CrossAppEvent (Type) {value = value};
		}

		public void StopPropagation ()
		{
			IsCancelNow = true;
		}

		/// <summary>
		/// Casts the stored payload without checking, so a T that does not match the stored value
		/// throws at runtime.
		/// </summary>
		public T GetValue<T> ()
		{
			return (T) value;
		}
	}
}
