// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller read from a small JSON file of
// its states, each with a length, whether it loops, the state it goes on to, and its animation events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Named as the JSON keys, so that the engine's data loader fills them too.
        internal List<AnimatorState> states = new List<AnimatorState>();
        internal string defaultState;

        // Stand-in only: a controller with no states (placeholders).
        public RuntimeAnimatorController()
        {
        }

        // Stand-in only: the controller that a JSON file describes (Resources.Load), e.g.
        // {"defaultState": "Idle",
        //  "states": [{"name": "Idle", "length": 1, "loop": true},
        //             {"name": "Walk", "length": 2, "next": "Idle",
        //              "events": [{"time": 2, "functionName": "OnDramaStepComplete", "intParameter": 0}]}]}
        // "defaultState" defaults to the first state; "loop" to false; "next" (played when a state that
        // does not loop ends) to none; an event may carry "stringParameter", "intParameter", "floatParameter".
        public static RuntimeAnimatorController FromJson(string json)
        {
            var controller = new RuntimeAnimatorController();
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object)
                    throw new FormatException("An animator controller must be a JSON object.");
                if (root.TryGetProperty("states", out JsonElement states) && states.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement s in states.EnumerateArray())
                        controller.states.Add(ReadState(s));
                }
                controller.defaultState = Text(root, "defaultState");
            }
            return controller;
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

        private static AnimatorState ReadState(JsonElement e)
        {
            var state = new AnimatorState
            {
                name = Text(e, "name") ?? string.Empty,
                length = Number(e, "length", 1f),
                loop = e.TryGetProperty("loop", out JsonElement loop) && loop.ValueKind == JsonValueKind.True,
                next = Text(e, "next"),
            };
            if (e.TryGetProperty("events", out JsonElement events) && events.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement ev in events.EnumerateArray())
                {
                    state.events.Add(new AnimationEvent
                    {
                        time = Number(ev, "time", 0f),
                        functionName = Text(ev, "functionName") ?? string.Empty,
                        stringParameter = Text(ev, "stringParameter") ?? string.Empty,
                        intParameter = (int)Number(ev, "intParameter", 0f),
                        floatParameter = Number(ev, "floatParameter", 0f),
                    });
                }
            }
            return state;
        }

        private static string Text(JsonElement e, string key)
        {
            if (!e.TryGetProperty(key, out JsonElement v))
                return null;
            if (v.ValueKind == JsonValueKind.String)
                return v.GetString();
            if (v.ValueKind == JsonValueKind.Null)
                return null;
            return v.GetRawText();
        }

        private static float Number(JsonElement e, string key, float fallback)
        {
            if (!e.TryGetProperty(key, out JsonElement v))
                return fallback;
            if (v.ValueKind == JsonValueKind.Number)
                return v.GetSingle();
            if (v.ValueKind == JsonValueKind.String && float.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                return f;
            return fallback;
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
