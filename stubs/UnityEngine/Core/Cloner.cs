// Stand-in machinery for Object.Instantiate: a deep copy of an object tree (GameObjects, transforms and
// components with the state Unity copies), references inside the tree re-pointed to the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(parent, null) || parent.m_Destroyed)
                parent = null;
            // A null original is not checked here: it falls through to CloneAsset, whose GetType
            // call throws a NullReferenceException, while Unity's Instantiate throws an
            // ArgumentException before it copies anything.
            GameObject sourceGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (ReferenceEquals(sourceGo, null))
                return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Lifecycle.s_Suspend++;
            try
            {
                copy = CopyTree(sourceGo, map);
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component src && !(src is Transform))
                        SerializedState.CopyState(src, kv.Value, map);
                copy.m_Name = sourceGo.m_Name + "(Clone)";

                Transform st = sourceGo.m_Transform;
                Transform ct = copy.m_Transform;
                if (parent == null)
                {
                    Lifecycle.AddRoot(copy, SceneManagement.SceneManager.ActiveHandle);
                    if (!position.HasValue)
                    {
                        ct.position = st.position;
                        ct.rotation = st.rotation;
                        ct.m_LocalScale = st.lossyScale;
                    }
                }
                else
                {
                    ct.m_Parent = parent;
                    parent.m_Children.Add(ct);
                    if (worldSpace && !position.HasValue)
                    {
                        ct.position = st.position;
                        ct.rotation = st.rotation;
                    }
                }
                if (position.HasValue)
                    ct.position = position.Value;
                if (rotation.HasValue)
                    ct.rotation = rotation.Value;
            }
            finally
            {
                Lifecycle.s_Suspend--;
            }
            if (Lifecycle.s_Suspend == 0)
                Lifecycle.ActivateTree(copy);
            return original is Component c ? (Object)map[c] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.m_Transform;
            Transform ct = st is RectTransform ? new RectTransform() : new Transform();
            var go = new GameObject(ct, src.m_Name)
            {
                m_ActiveSelf = src.m_ActiveSelf,
                m_Tag = src.m_Tag,
                m_IsPlaceholder = src.m_IsPlaceholder,
                m_PlaceholderDepth = src.m_PlaceholderDepth,
            };
            ct.CopyFrom(st);
            map[src] = go;
            map[st] = ct;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform)
                    continue;
                Component cc = Lifecycle.CreateComponent(c.GetType());
                cc.m_GameObject = go;
                if (c is Behaviour b)
                    ((Behaviour)cc).m_Enabled = b.m_Enabled;
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed)
                    continue;
                GameObject cg = CopyTree(child.m_GameObject, map);
                cg.m_Transform.m_Parent = ct;
                ct.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        // Instantiate of an asset (ScriptableObject, sprite, clip...): a copy of its state.
        static Object CloneAsset(Object original)
        {
            Object copy = (Object)SerializedState.New(original.GetType());
            if (original is ScriptableObject)
                SerializedState.CopyState(original, copy, null);
            else
                foreach (System.Reflection.FieldInfo f in SerializedState.AllFields(original.GetType()))
                    f.SetValue(copy, f.GetValue(original));
            copy.m_Name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
                ScriptableObject.Awaken(so);
            return copy;
        }
    }
}
