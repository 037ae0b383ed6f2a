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
        internal readonly List<AnimatorState> m_States = new List<AnimatorState>();
        internal string m_DefaultState;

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
                        controller.m_States.Add(ReadState(s));
                }
                controller.m_DefaultState = Text(root, "defaultState");
                if (controller.m_DefaultState == null && controller.m_States.Count > 0)
                    controller.m_DefaultState = controller.m_States[0].name;
            }
            return controller;
        }

        internal AnimatorState FindState(string stateName)
        {
            if (stateName == null)
                return null;
            // "Layer.State" names the state too.
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            foreach (AnimatorState s in m_States)
                if (s.name == stateName || s.name == shortName)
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
                state.events.Sort((a, b) => a.time.CompareTo(b.time));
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
        public string name;
        public float length;
        public bool loop;
        public string next;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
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
