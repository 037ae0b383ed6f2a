// Stand-in for UnityEngine.Animator: plays the states of its controller (a JSON stand-in, see
// RuntimeAnimatorController) on the frame clock and sends each animation event to its GameObject by name.
// An Animator with no controller plays nothing.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;
        private AnimatorState m_State;
        private float m_Time;
        // The state has just begun: events at its start time are still due.
        private bool m_Fresh;
        // Changes whenever another state starts, so that a tick stops when an event handler switches state.
        private int m_Version;
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        // Setting a controller starts its default state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                GoToDefaultState();
            }
        }

        public float speed { get; set; } = 1f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        // With no normalizedTime, a state that is already playing goes on; otherwise it starts at that point.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (ReferenceEquals(m_Controller, null))
            {
                Debug.LogWarning("Animator is not playing an AnimatorController");
                return;
            }
            AnimatorState state = m_Controller.FindState(stateName);
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + stateName + ")");
                return;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == m_State)
                    return;
                normalizedTime = 0f;
            }
            Begin(state, normalizedTime * state.length);
        }

        public void SetInteger(string name, int value) => m_Ints[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State == null)
                return default;
            return new AnimatorStateInfo(m_State.name, m_State.length, m_State.length > 0f ? m_Time / m_State.length : 1f, m_State.loop, speed);
        }

        // Advances the animation by deltaTime seconds, as Unity's manual Animator.Update does.
        public void Update(float deltaTime)
        {
            Advance(deltaTime * speed);
        }

        private void OnEnable()
        {
            GoToDefaultState();
        }

        // The animator runs after the scripts' Update, as Unity's does.
        private void LateUpdate()
        {
            Advance(Time.deltaTime * speed);
        }

        private void GoToDefaultState()
        {
            m_State = null;
            m_Time = 0f;
            m_Fresh = false;
            m_Version++;
            if (ReferenceEquals(m_Controller, null))
                return;
            AnimatorState state = m_Controller.DefaultState;
            if (state != null)
                Begin(state, 0f);
        }

        private void Begin(AnimatorState state, float time)
        {
            m_State = state;
            m_Time = time;
            m_Fresh = true;
            m_Version++;
        }

        // Event times within this of the clock count as reached, so that frame sums that round a little
        // short of a time (60 x 1/60 s) still reach it; windows stay contiguous, so nothing fires twice.
        private const float Tolerance = 1E-04f;

        private void Advance(float dt)
        {
            // A chain of states that end at once is bounded, so that a loop of empty states cannot hang.
            for (int hop = 0; hop < 100 && m_State != null; hop++)
            {
                AnimatorState state = m_State;
                int version = m_Version;
                float from = m_Time;
                float to = from + dt;
                bool includeStart = m_Fresh;
                m_Fresh = false;
                m_Time = to;
                if (state.loop && state.length > 0f)
                {
                    FireLooping(state, from, to, includeStart, version);
                    return;
                }
                float length = state.length > 0f ? state.length : 0f;
                if (!FireOnce(state, from, to, includeStart, version))
                    return;
                if (to + Tolerance < length || from + Tolerance >= length && !includeStart || state.next == null)
                    return;
                AnimatorState next = m_Controller?.FindState(state.next);
                if (next == null)
                    return;
                dt = System.Math.Max(0f, to - length);
                Begin(next, 0f);
            }
        }

        // Events with time in (from, to] (shifted by the tolerance), or from from itself when the state has
        // just begun; false if a handler switched the state or disabled the animator.
        private bool FireOnce(AnimatorState state, float from, float to, bool includeStart, int version)
        {
            foreach (AnimationEvent e in state.SortedEvents())
            {
                float t = System.Math.Min(e.time, state.length > 0f ? state.length : 0f);
                if (Due(t, from, to, includeStart))
                {
                    Send(state, e);
                    if (!StillRunning(version))
                        return false;
                }
            }
            return true;
        }

        private void FireLooping(AnimatorState state, float from, float to, bool includeStart, int version)
        {
            float length = state.length;
            int firstCycle = (int)System.Math.Floor(from / length);
            int lastCycle = (int)System.Math.Floor((to + Tolerance) / length);
            if (lastCycle - firstCycle > 1000)
                firstCycle = lastCycle - 1000;
            AnimationEvent[] events = state.SortedEvents();
            for (int cycle = firstCycle; cycle <= lastCycle; cycle++)
            {
                float offset = cycle * length;
                foreach (AnimationEvent e in events)
                {
                    float t = offset + System.Math.Min(e.time, length);
                    if (Due(t, from, to, includeStart))
                    {
                        Send(state, e);
                        if (!StillRunning(version))
                            return;
                    }
                }
            }
        }

        private static bool Due(float t, float from, float to, bool includeStart)
        {
            return (t > from + Tolerance || includeStart && t >= from) && t <= to + Tolerance;
        }

        private bool StillRunning(int version) => version == m_Version && !m_Destroyed && isActiveAndEnabled;

        // Sends the event to the GameObject's components, with the parameter that the receiving method takes.
        private void Send(AnimatorState state, AnimationEvent e)
        {
            GameObject go = gameObject;
            if (ReferenceEquals(go, null) || string.IsNullOrEmpty(e.functionName))
                return;
            MethodInfo receiver = null;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (ReferenceEquals(c, null) || c.m_Destroyed || c is Transform)
                    continue;
                receiver = Messages.FindMethod(c.GetType(), e.functionName, 1);
                if (receiver != null)
                    break;
            }
            if (receiver == null)
            {
                Debug.LogError("'" + go.name + "' AnimationEvent '" + e.functionName + "' on animation '" + state.name + "' has no receiver! Are you missing a component?");
                return;
            }
            object arg = null;
            ParameterInfo[] ps = receiver.GetParameters();
            if (ps.Length == 1)
            {
                System.Type pt = ps[0].ParameterType;
                if (pt == typeof(int))
                    arg = e.intParameter;
                else if (pt == typeof(float))
                    arg = e.floatParameter;
                else if (pt == typeof(string))
                    arg = e.stringParameter;
                else if (pt == typeof(AnimationEvent))
                    arg = e;
                else if (typeof(Object).IsAssignableFrom(pt))
                    arg = e.objectReferenceParameter;
            }
            go.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, bool loop, float speed)
        {
            m_Name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
            this.loop = loop;
            this.speed = speed;
        }

        public float length { get; }
        public float normalizedTime { get; }
        public bool loop { get; }
        public float speed { get; }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }
    }
}
