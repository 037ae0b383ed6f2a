/*
 * Shorthand for dispatching an event with zero to five payload values. One value is stored as is,
 * and two or more are bundled into the matching MultiValue, so listeners must call GetValue with
 * that exact MultiValue type.
 */
using Core;
using Core.Events;

namespace Core.Extensions
{
	public static class EventDispatcherExtension
	{
		public static void DispatchEvent (this ICrossEventDispatcher eventDispatcher, CrossAppEventType type)
		{
			// The event has no payload, so reading a value-type payload from it throws.
			eventDispatcher.DispatchEvent (new CrossAppEvent (type));
		}

		public static void DispatchEvent<T> (this ICrossEventDispatcher eventDispatcher, CrossAppEventType type, T value)
		{
			// A single value is not wrapped, so a listener reads it with GetValue<T> directly.
			eventDispatcher.DispatchEvent (CrossAppEvent.Create (type, value));
		}

		public static void DispatchEvent<T1, T2> (this ICrossEventDispatcher eventDispatcher, CrossAppEventType type,
		                                        T1 value1, T2 value2)
		{
			// For example, DispatchEvent(type, 3, "a") stores a MultiValue<int, string>, and a
			// listener reads "a" through evt.GetValue<MultiValue<int, string>>().Item2.
			var value = MultiValue.Create (value1, value2);
			eventDispatcher.DispatchEvent (CrossAppEvent.Create (type, value));
		}

		public static void DispatchEvent<T1, T2, T3> (this ICrossEventDispatcher eventDispatcher, CrossAppEventType type,
		                                            T1 value1, T2 value2, T3 value3)
		{
			var value = MultiValue.Create (value1, value2, value3);
			eventDispatcher.DispatchEvent (CrossAppEvent.Create (type, value));
		}

		public static void DispatchEvent<T1, T2, T3, T4> (this ICrossEventDispatcher eventDispatcher,
		                                                CrossAppEventType type,
		                                                T1 value1, T2 value2, T3 value3, T4 value4)
		{
			var value = MultiValue.Create (value1, value2, value3, value4);
			eventDispatcher.DispatchEvent (CrossAppEvent.Create (type, value));

		}

		public static void DispatchEvent<T1, T2, T3, T4, T5> (this ICrossEventDispatcher eventDispatcher,
		                                                    CrossAppEventType type,
		                                                    T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
		{
			var value = MultiValue.Create (value1, value2, value3, value4, value5);
			eventDispatcher.DispatchEvent (CrossAppEvent.Create (type, value));
		}
	}
}
