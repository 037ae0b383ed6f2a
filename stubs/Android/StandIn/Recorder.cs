// Stand-in for the Android side's outward effects (analytics, logs, haptics, store pages...): kept in a list and printed to stderr.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AndroidStandIn
{
    /// <summary>One call that the Java side would have passed on to the device or an SDK.</summary>
    public class AndroidCall
    {
        public AndroidCall(string kind, string name, string[] args)
        {
            Kind = kind;
            Name = name;
            Args = args;
        }

        /// <summary>What took it: "analytics", "realtime", "firebase", "fb_app_event", "log", "haptic", "ad", "billing", "progress", "notification", "market", "app", "sync", "gift_code".</summary>
        public string Kind { get; private set; }

        /// <summary>The event or action name (the Java method name where there is no event name).</summary>
        public string Name { get; private set; }

        public string[] Args { get; private set; }

        public override string ToString()
        {
            return Kind + ": " + Name + (Args.Length > 0 ? " (" + string.Join(", ", Args) + ")" : "");
        }
    }

    /// <summary>Every call the Java stand-in recorded, in order (tests read and clear it).</summary>
    public static class Recorder
    {
        static readonly object Lock = new object();
        static readonly List<AndroidCall> calls = new List<AndroidCall>();

        public static IReadOnlyList<AndroidCall> Calls
        {
            get
            {
                lock (Lock)
                {
                    return calls.ToList();
                }
            }
        }

        public static void Record(string kind, string name, params object[] args)
        {
            var call = new AndroidCall(kind, name, args.Select(a => a == null ? "null" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            lock (Lock)
            {
                calls.Add(call);
            }
            Console.Error.WriteLine("[Android] " + call);
        }

        public static void Clear()
        {
            lock (Lock)
            {
                calls.Clear();
            }
        }
    }
}
