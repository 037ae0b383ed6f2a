// Stand-in machinery for Unity's object life: the scene tree's roots, Awake/OnEnable/Start/Update/
// LateUpdate/OnDisable/OnDestroy by reflection, coroutines, Invoke timers and pending destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The messages a component type answers (private ones and those declared on base classes included).
    internal sealed class TypeMessages
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        public MethodInfo OnApplicationPause, OnApplicationQuit;
        public bool Updatable;

        static readonly Dictionary<Type, TypeMessages> s_Cache = new Dictionary<Type, TypeMessages>();

        public static TypeMessages Of(Type type)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(type, out TypeMessages m))
                    return m;
                m = new TypeMessages
                {
                    Awake = Find(type, "Awake", null),
                    OnEnable = Find(type, "OnEnable", null),
                    Start = Find(type, "Start", null),
                    Update = Find(type, "Update", null),
                    LateUpdate = Find(type, "LateUpdate", null),
                    FixedUpdate = Find(type, "FixedUpdate", null),
                    OnDisable = Find(type, "OnDisable", null),
                    OnDestroy = Find(type, "OnDestroy", null),
                    OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool)),
                    OnApplicationQuit = Find(type, "OnApplicationQuit", null),
                };
                m.Updatable = m.Start != null || m.Update != null || m.LateUpdate != null || m.FixedUpdate != null;
                s_Cache[type] = m;
                return m;
            }
        }

        static MethodInfo Find(Type type, string name, Type param)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (param == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == param)
                        return m;
                }
            }
            return null;
        }
    }

    internal static class Lifecycle
    {
        internal const float TimeEpsilon = 1e-4f;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
            public bool Cancelled;
        }

        struct PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Component> s_Updatables = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Coroutine> s_EndOfFrame = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();

        // While > 0 (objects being built), added components get no Awake/OnEnable yet.
        internal static int s_Suspend;
        internal static int s_Frame;

        // ---- Errors --------------------------------------------------------------------------

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null)
                e = tie.InnerException;
            if (Engine.ThrowExceptions)
                ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        // ---- Tree ----------------------------------------------------------------------------

        internal static GameObject RootOf(GameObject go)
        {
            Transform t = go.m_Transform;
            while (!ReferenceEquals(t.m_Parent, null))
                t = t.m_Parent;
            return t.m_GameObject;
        }

        internal static bool IsInAssetTree(GameObject go) => RootOf(go).m_IsAsset;

        // Active in the scene and not part of a prefab asset.
        internal static bool LiveActive(GameObject go) => !go.m_Destroyed && go.activeInHierarchy && !IsInAssetTree(go);

        internal static void RegisterNewRoot(GameObject go)
        {
            go.m_SceneHandle = SceneManager.ActiveHandle;
            s_Roots.Add(go);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            s_Roots.Remove(go);
        }

        internal static void AddRoot(GameObject go, int sceneHandle)
        {
            go.m_SceneHandle = sceneHandle;
            if (!s_Roots.Contains(go))
                s_Roots.Add(go);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            GameObject go = t.m_GameObject;
            GameObject oldRoot = RootOf(go);
            Transform old = t.m_Parent;
            if (!ReferenceEquals(old, null))
                old.m_Children.Remove(t);
            else
                s_Roots.Remove(go);
            t.m_Parent = p;
            if (!ReferenceEquals(p, null))
            {
                p.m_Children.Add(t);
                go.m_IsAsset = false;
            }
            else
            {
                go.m_SceneHandle = oldRoot.m_SceneHandle;
                go.m_IsAsset = oldRoot.m_IsAsset;
                if (!go.m_IsAsset)
                    s_Roots.Add(go);
            }
        }

        internal static List<GameObject> AllRoots()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in s_Roots)
                if (!go.m_Destroyed)
                    list.Add(go);
            return list;
        }

        internal static List<GameObject> RootsOfScene(int handle)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in s_Roots)
                if (!go.m_Destroyed && go.m_SceneHandle == handle)
                    list.Add(go);
            return list;
        }

        internal static void SetRootSiblingIndex(GameObject go, int index)
        {
            if (!s_Roots.Remove(go))
                return;
            List<GameObject> same = RootsOfScene(go.m_SceneHandle);
            if (index >= same.Count)
                s_Roots.Add(go);
            else
                s_Roots.Insert(s_Roots.IndexOf(same[Math.Max(0, index)]), go);
        }

        internal static void UpgradeToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children)
                child.m_Parent = rt;
            if (!ReferenceEquals(old.m_Parent, null))
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            rt.localPosition = old.m_LocalPosition;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Children.Clear();
            old.m_Destroyed = true;
        }

        // ---- Components and activation -------------------------------------------------------

        internal static Component CreateComponent(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (!typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent asking for \"" + type.Name + "\" which is not a Component.");
            if (type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "': it is abstract.");
                return null;
            }
            if (type == typeof(RectTransform))
            {
                if (!(go.m_Transform is RectTransform))
                    UpgradeToRectTransform(go);
                return go.m_Transform;
            }
            if (type == typeof(Transform))
                return go.m_Transform;
            foreach (Type required in RequiredComponents(type))
            {
                if (required == typeof(RectTransform) || required == typeof(Transform))
                {
                    if (required == typeof(RectTransform) && !(go.m_Transform is RectTransform))
                        UpgradeToRectTransform(go);
                    continue;
                }
                bool has = false;
                foreach (Component existing in go.m_Components)
                    if (!existing.m_Destroyed && required.IsInstanceOfType(existing))
                        has = true;
                if (!has && !required.IsAbstract && !required.IsInterface)
                    AddComponent(go, required);
            }
            // Nothing here checks [DisallowMultipleComponent], so a second component of such a
            // type is added, whereas Unity returns null when the object already carries one.
            Component c = CreateComponent(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (s_Suspend == 0 && LiveActive(go))
                AwakeAndEnable(c);
            return c;
        }

        static readonly Dictionary<Type, List<Type>> s_Required = new Dictionary<Type, List<Type>>();

        // Types named by [RequireComponent] on the type and its bases.
        static List<Type> RequiredComponents(Type type)
        {
            lock (s_Required)
            {
                if (s_Required.TryGetValue(type, out List<Type> list))
                    return list;
                list = new List<Type>();
                foreach (object attr in type.GetCustomAttributes(true))
                {
                    Type at = attr.GetType();
                    if (at.Name != "RequireComponent")
                        continue;
                    foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type t && !list.Contains(t))
                            list.Add(t);
                    foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                        if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(attr) is Type t && !list.Contains(t))
                            list.Add(t);
                }
                s_Required[type] = list;
                return list;
            }
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.m_Enabled;

        internal static void AwakeAndEnable(Component c)
        {
            if (c.m_Destroyed)
                return;
            TypeMessages msgs = TypeMessages.Of(c.GetType());
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (msgs.Updatable && !c.m_Registered)
                {
                    c.m_Registered = true;
                    s_Updatables.Add(c);
                }
                Call(c, msgs.Awake);
            }
            if (c.m_Destroyed || !LiveActive(c.m_GameObject))
                return;
            if (IsEnabled(c) && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Call(c, msgs.OnEnable);
            }
        }

        // go has become active in the scene: Awake and OnEnable for it and its active children.
        internal static void ActivateTree(GameObject go)
        {
            if (s_Suspend > 0 || !LiveActive(go))
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy || go.m_Destroyed)
                    return;
                if (!ReferenceEquals(c.m_GameObject, go))
                    continue;
                AwakeAndEnable(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy && ReferenceEquals(child.m_Parent, go.m_Transform))
                    ActivateTree(child.m_GameObject);
        }

        // go has stopped being active in the scene: OnDisable, coroutines stop.
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, TypeMessages.Of(c.GetType()).OnDisable);
                }
                if (c is MonoBehaviour mb)
                    mb.StopAllCoroutines();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf)
                    DeactivateTree(child.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || ReferenceEquals(b.m_GameObject, null) || s_Suspend > 0 || !b.m_Awoken)
                return;
            if (!LiveActive(b.m_GameObject))
                return;
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                Call(b, TypeMessages.Of(b.GetType()).OnEnable);
            }
            else if (!b.m_Enabled && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Call(b, TypeMessages.Of(b.GetType()).OnDisable);
            }
        }

        // ---- Destroy -------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                if (obj.m_DestroyPending)
                    return;
                obj.m_DestroyPending = true;
                s_Destroys.Add(new PendingDestroy { Target = obj, Time = float.NegativeInfinity });
            }
            else
                s_Destroys.Add(new PendingDestroy { Target = obj, Time = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                // Destroying a Transform does nothing here and logs nothing, whereas Unity also
                // refuses it but logs an error that only the GameObject may be destroyed.
                case Transform _:
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                // Objects that are neither GameObjects nor components, such as ScriptableObjects,
                // are only marked destroyed here, with no OnDisable or OnDestroy, though Unity
                // sends those to a ScriptableObject when it is destroyed.
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            // Objects in a prefab asset's tree get no OnDisable or OnDestroy here and are still
            // marked destroyed without an error, whereas Unity's Destroy refuses assets and logs
            // an error.
            bool live = !IsInAssetTree(go);
            if (live && go.activeInHierarchy)
                DeactivateTree(go);
            if (live)
                CallOnDestroy(go);
            if (go.m_Destroyed)
                return;
            Transform t = go.m_Transform;
            if (!ReferenceEquals(t.m_Parent, null))
                t.m_Parent.m_Children.Remove(t);
            else
                s_Roots.Remove(go);
            t.m_Parent = null;
            MarkDestroyed(go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    c.m_Awoken = false;
                    Call(c, TypeMessages.Of(c.GetType()).OnDestroy);
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
                MarkDestroyed(child.m_GameObject);
        }

        static void DestroyComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            bool live = !ReferenceEquals(go, null) && !IsInAssetTree(go);
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Call(c, TypeMessages.Of(c.GetType()).OnDisable);
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
            }
            if (live && c.m_Awoken && !c.m_Destroyed)
            {
                c.m_Awoken = false;
                Call(c, TypeMessages.Of(c.GetType()).OnDestroy);
            }
            go?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // ---- Coroutines ----------------------------------------------------------------------

        internal static void StartCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            StepCoroutine(co);
        }

        static void StepCoroutine(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.Stop();
                    ResumeWaitersOf(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.Stop();
                    Report(e);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Waiting = y;
                co.m_YieldFrame = s_Frame;
                if (y is WaitForSeconds w)
                    co.m_ResumeTime = Time.time + w.m_Seconds;
                else if (y is WaitForEndOfFrame)
                    s_EndOfFrame.Add(co);
                return;
            }
        }

        // Coroutines waiting on a finished one go on at once (those that yielded in an earlier frame).
        static void ResumeWaitersOf(Coroutine done)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Waiting, done) && co.m_YieldFrame < s_Frame && OwnerCanRun(co))
                    StepCoroutine(co);
        }

        static bool IsReady(Coroutine co)
        {
            if (co.m_YieldFrame >= s_Frame)
                return false;
            switch (co.m_Waiting)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= co.m_ResumeTime - TimeEpsilon;
                case WaitForEndOfFrame _:
                    return false;
                case Coroutine other:
                    return other.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        static bool OwnerCanRun(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            if (owner.m_Destroyed || ReferenceEquals(owner.m_GameObject, null) || !LiveActive(owner.m_GameObject))
            {
                co.Stop();
                return false;
            }
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !OwnerCanRun(co) || !IsReady(co))
                    continue;
                StepCoroutine(co);
            }
        }

        static void RunEndOfFrame()
        {
            List<Coroutine> list = s_EndOfFrame;
            s_EndOfFrame = new List<Coroutine>();
            foreach (Coroutine co in list)
            {
                if (co.m_Done || !(co.m_Waiting is WaitForEndOfFrame) || !OwnerCanRun(co))
                    continue;
                StepCoroutine(co);
            }
        }

        // ---- Invoke --------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (owner.m_Destroyed)
                return;
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + Math.Max(0f, delay), Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                    e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        static void RunInvokes()
        {
            InvokeEntry[] due = s_Invokes.ToArray();
            Array.Sort(due, (a, b) => a.Time.CompareTo(b.Time));
            foreach (InvokeEntry e in due)
            {
                if (e.Cancelled || e.Time > Time.time + TimeEpsilon)
                    continue;
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Rate > 0f)
                    e.Time += e.Rate;
                else
                    e.Cancelled = true;
                MethodInfo m = Messages.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                Call(e.Owner, m);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- The frame -----------------------------------------------------------------------

        static bool CanUpdate(Component c) =>
            !c.m_Destroyed && c.m_Awoken && IsEnabled(c) && !ReferenceEquals(c.m_GameObject, null) && LiveActive(c.m_GameObject);

        internal static void RunFrame(Action tweens)
        {
            s_Frame++;
            Component[] comps = s_Updatables.ToArray();
            foreach (Component c in comps)
            {
                if (c.m_Started || !CanUpdate(c))
                    continue;
                c.m_Started = true;
                object r = Call(c, TypeMessages.Of(c.GetType()).Start);
                if (r is IEnumerator routine && c is MonoBehaviour mb && LiveActive(mb.m_GameObject))
                    mb.StartCoroutine(routine);
            }
            // Each started component gets exactly one FixedUpdate per frame here, whatever
            // FrameTime is, whereas Unity runs FixedUpdate on its own fixed timestep, so one frame
            // can hold none or several.
            foreach (Component c in comps)
            {
                MethodInfo m = TypeMessages.Of(c.GetType()).FixedUpdate;
                if (m != null && c.m_Started && CanUpdate(c))
                    Call(c, m);
            }
            foreach (Component c in comps)
            {
                MethodInfo m = TypeMessages.Of(c.GetType()).Update;
                if (m != null && c.m_Started && CanUpdate(c))
                    Call(c, m);
            }
            RunCoroutines();
            RunInvokes();
            tweens();
            comps = s_Updatables.ToArray();
            foreach (Component c in comps)
            {
                MethodInfo m = TypeMessages.Of(c.GetType()).LateUpdate;
                if (m != null && c.m_Started && CanUpdate(c))
                    Call(c, m);
            }
            RunEndOfFrame();
            RunDestroys();
        }

        internal static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var ready = new List<Object>();
                for (int i = s_Destroys.Count - 1; i >= 0; i--)
                {
                    PendingDestroy d = s_Destroys[i];
                    if (d.Time <= Time.time + TimeEpsilon || d.Target.m_Destroyed)
                    {
                        ready.Add(d.Target);
                        s_Destroys.RemoveAt(i);
                    }
                }
                if (ready.Count == 0)
                    break;
                ready.Reverse();
                foreach (Object o in ready)
                    DestroyNow(o);
            }
            s_Updatables.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Application messages ------------------------------------------------------------

        internal static void SendToAll(Func<TypeMessages, MethodInfo> pick, object[] args)
        {
            foreach (GameObject root in AllRoots())
                SendToTree(root, pick, args);
        }

        static void SendToTree(GameObject go, Func<TypeMessages, MethodInfo> pick, object[] args)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf)
                return;
            foreach (Component c in go.m_Components.ToArray())
                if (c.m_Awoken && !c.m_Destroyed && IsEnabled(c))
                {
                    MethodInfo m = pick(TypeMessages.Of(c.GetType()));
                    if (m != null)
                        Call(c, m, args);
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                SendToTree(child.m_GameObject, pick, args);
        }

        // ---- Find ----------------------------------------------------------------------------

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject root in AllRoots())
                Collect(root, type, includeInactive, found);
            return found;
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Object> found)
        {
            if (!includeInactive && !go.m_ActiveSelf)
                return;
            if (type.IsInstanceOfType(go))
                found.Add(go);
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    found.Add(c);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.m_GameObject, type, includeInactive, found);
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject root in AllRoots())
                {
                    GameObject g = FindByName(root, name);
                    if (g != null)
                        return g;
                }
                return null;
            }
            bool fromRoot = name[0] == '/';
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            var starts = new List<GameObject>();
            foreach (GameObject root in AllRoots())
            {
                if (fromRoot)
                {
                    if (root.m_Name == first)
                        starts.Add(root);
                }
                else
                    CollectNamed(root, first, starts);
            }
            foreach (GameObject s in starts)
            {
                Transform t = rest.Length == 0 ? s.m_Transform : s.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy)
                    return t.m_GameObject;
            }
            return null;
        }

        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.m_ActiveSelf)
                return null;
            if (go.m_Name == name)
                return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject g = FindByName(child.m_GameObject, name);
                if (g != null)
                    return g;
            }
            return null;
        }

        static void CollectNamed(GameObject go, string name, List<GameObject> found)
        {
            if (!go.m_ActiveSelf)
                return;
            if (go.m_Name == name)
                found.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectNamed(child.m_GameObject, name, found);
        }

        // ---- Reset ---------------------------------------------------------------------------

        internal static void ResetAll()
        {
            foreach (GameObject root in AllRoots())
            {
                try
                {
                    DestroyNow(root);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            s_Roots.Clear();
            s_Updatables.Clear();
            s_Coroutines.Clear();
            s_EndOfFrame.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Suspend = 0;
            s_Frame = 0;
        }
    }
}
