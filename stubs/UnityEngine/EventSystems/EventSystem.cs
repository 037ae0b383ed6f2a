// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null)
                s_Current = this;
        }

        protected override void OnDisable()
        {
            // Current becomes null here; in Unity another enabled event system would take over.
            if (s_Current == this)
                s_Current = null;
            base.OnDisable();
        }
    }
}
