// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller read from a small JSON file of
// its states, each with a length, whether it loops, the state it goes on to, and its animation events.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Named as the JSON keys, so that the engine's data loader fills them, e.g.
        // {"defaultState": "Idle",
        //  "states": [{"name": "Idle", "length": 1, "loop": true},
        //             {"name": "Walk", "length": 2, "next": "Idle",
        //              "events": [{"time": 2, "functionName": "OnDramaStepComplete", "intParameter": 0}]}]}
        // "defaultState" defaults to the first state; "loop" to false; "next" (played when a state that
        // does not loop ends) to none; an event may carry "stringParameter", "intParameter", "floatParameter".
        internal List<AnimatorState> states = new List<AnimatorState>();
        internal string defaultState;

        // Stand-in only: a controller with no states (placeholders).
        public RuntimeAnimatorController()
        {
        }

        internal AnimatorState DefaultState
        {
            get
            {
                if (states == null || states.Count == 0)
                    return null;
                return string.IsNullOrEmpty(defaultState) ? states[0] : FindState(defaultState);
            }
        }

        internal AnimatorState FindState(string stateName)
        {
            if (stateName == null || states == null)
                return null;
            // "Layer.State" names the state too.
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            foreach (AnimatorState s in states)
                if (s != null && (s.name == stateName || s.name == shortName))
                    return s;
            return null;
        }
    }

    // One state of a stand-in controller.
    internal sealed class AnimatorState
    {
        public string name = string.Empty;
        public float length = 1f;
        public bool loop;
        public string next;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        // The events in time order.
        internal AnimationEvent[] SortedEvents()
        {
            if (events == null)
                return new AnimationEvent[0];
            var sorted = events.ToArray();
            System.Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            return sorted;
        }
    }

    // Stand-in for UnityEngine.AnimationEvent: a function sent to the animated GameObject at a time in its clip.
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = string.Empty;
        public string stringParameter = string.Empty;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }
}
