// Stand-in for UnityEngine.ScriptableObject: data objects (assets) with no GameObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // An instance whose Awake/OnEnable have not run yet (data is filled in first).
        internal static ScriptableObject CreateBare(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type?.Name + " couldn't be created because it is abstract or not a ScriptableObject.");
                return null;
            }
            var so = (ScriptableObject)SerializedState.New(type);
            so.m_Name = "";
            return so;
        }

        internal static void Awaken(ScriptableObject so)
        {
            TypeMessages m = TypeMessages.Of(so.GetType());
            Lifecycle.Call(so, m.Awake);
            Lifecycle.Call(so, m.OnEnable);
        }
    }
}
