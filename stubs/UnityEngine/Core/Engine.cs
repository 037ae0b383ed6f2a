// Stand-in only (not Unity API): the driver that plays Unity's player loop. Tests and the player call
// Step/RunSeconds; nothing waits on the wall clock.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Length of one frame in seconds.
        public static float FrameTime { get; set; } = 1f / 60f;

        // When true, an exception thrown by game code during the frame leaves Step (tests); when false it
        // is logged with Debug.LogException and the frame goes on, as in Unity.
        public static bool ThrowExceptions { get; set; }

        // DOTween's hook: (deltaTime, unscaledDeltaTime), once a frame after Update, coroutines and Invoke.
        public static event Action<float, float> TweenUpdate;

        public static bool InStep { get; private set; }

        // One frame: Time advances; Start for new components; FixedUpdate; Update; coroutines; Invoke
        // timers; TweenUpdate; LateUpdate; end-of-frame yields; pending destroys; pending scene loads.
        public static void Step()
        {
            if (InStep)
                throw new InvalidOperationException("Engine.Step called from inside a frame.");
            InStep = true;
            try
            {
                Time.Advance(FrameTime);
                Lifecycle.RunFrame(RunTweens);
                SceneManager.RunPendingLoads();
            }
            finally
            {
                InStep = false;
                Input.EndFrame();
            }
        }

        static void RunTweens()
        {
            // The tween update runs half a frame of wall time after the frame's start.
            Time.InFrame = FrameTime / 2;
            Action<float, float> handlers = TweenUpdate;
            if (handlers == null)
                return;
            try
            {
                handlers(Time.deltaTime, Time.unscaledDeltaTime);
            }
            catch (Exception e)
            {
                Lifecycle.Report(e);
            }
        }

        // Runs as many frames as fit in s seconds (at least one if s > 0).
        public static void RunSeconds(float s)
        {
            int frames = (int)Math.Round(s / FrameTime);
            if (frames == 0 && s > 0f)
                frames = 1;
            for (int i = 0; i < frames; i++)
                Step();
        }

        // Adds a scene to the build settings: loading it builds a root object named after the scene carrying
        // rootComponentType (serialized fields filled with placeholders), plus one root per extra type.
        public static void RegisterScene(string name, Type rootComponentType, params Type[] moreRootComponentTypes)
        {
            var types = new List<Type> { rootComponentType };
            if (moreRootComponentTypes != null)
                types.AddRange(moreRootComponentTypes);
            SceneManager.Register(name, types.ToArray());
        }

        // Placeholders for the array or list field `field` of `componentType` get this many elements
        // (where the game fixes a length, e.g. seven days); others stay empty.
        public static void SetPlaceholderLength(Type componentType, string field, int length) =>
            Placeholders.SetLength(componentType, field, length);

        // The placeholder object for the field `field` of `componentType` starts inactive (where the prefab
        // it stands for holds it inactive until the game shows it, e.g. a letter box's bomb flag).
        public static void SetPlaceholderInactive(Type componentType, string field) =>
            Placeholders.SetInactive(componentType, field);

        // The field `field` of `componentType` holds a prefab asset that the game instantiates (a pool's
        // template), not an object of the scene: its placeholder is an asset of its own.
        public static void SetPlaceholderPrefab(Type componentType, string field) =>
            Placeholders.SetPrefab(componentType, field);

        // Each element of the list or array field `field` of `componentType` has its serialized member `member`
        // (a field or property, e.g. an Id or an asset's name) set to the matching one of `values`, before the
        // element's Awake, as the inspector holds it; the list has at least that many elements. `values` is
        // asked each time the field is built (so it may read the game's data once that is loaded). A field of
        // one object takes the first of `values`.
        public static void SetPlaceholderValues(Type componentType, string field, string member, Func<System.Collections.IList> values) =>
            Placeholders.SetValues(componentType, field, member, values);

        // The prefab or scene object carrying componentType holds a child named `child` carrying `extra` (the
        // placeholder of that name, where a field made one), as the prefab holds it, e.g. the timed offer's entry.
        public static void SetPlaceholderComponent(Type componentType, string child, Type extra) =>
            Placeholders.SetComponent(componentType, child, extra);

        // Every root object of every loaded scene (DontDestroyOnLoad ones included), in hierarchy order.
        public static GameObject[] RootGameObjects => Lifecycle.AllRoots().ToArray();

        // Sends OnApplicationPause(paused) to every active script.
        public static void ApplicationPause(bool paused) =>
            Lifecycle.SendToAll(m => m.OnApplicationPause, new object[] { paused });

        // Sends OnApplicationQuit to every active script.
        public static void ApplicationQuit() => Lifecycle.SendToAll(m => m.OnApplicationQuit, null);

        // Tests: destroys every object and clears scene, time, input and loaded-resource state
        // (scene registrations stay).
        public static void Reset()
        {
            bool wasThrowing = ThrowExceptions;
            ThrowExceptions = false;
            try
            {
                Lifecycle.ResetAll();
            }
            finally
            {
                ThrowExceptions = wasThrowing;
            }
            SceneManager.ResetState();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
        }
    }
}
