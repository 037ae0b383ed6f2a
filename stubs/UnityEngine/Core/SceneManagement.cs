// Stand-in for UnityEngine.SceneManagement: scenes are built from their registered root component types
// (Engine.RegisterScene); loading one destroys the objects of the previous one but DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive.
        /// </summary>
        Single = 0,
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public string name => SceneManager.Info(m_Handle)?.Name;

        public bool isLoaded => SceneManager.Info(m_Handle)?.Loaded ?? false;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string Name;
            public bool Loaded;
        }

        internal sealed class Registration
        {
            public string Name;
            public Type[] RootTypes;
        }

        sealed class PendingLoad
        {
            public Registration Scene;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public int RequestFrame;
        }

        internal const int DontDestroyOnLoadHandle = -1;

        static readonly Dictionary<int, SceneInfo> s_Scenes = new Dictionary<int, SceneInfo>();
        static readonly List<Registration> s_BuildScenes = new List<Registration>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static int s_NextHandle;
        static int s_ActiveHandle;

        static SceneManager()
        {
            ResetState();
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveHandle => s_ActiveHandle;

        internal static SceneInfo Info(int handle) => s_Scenes.TryGetValue(handle, out SceneInfo i) ? i : null;

        public static Scene GetActiveScene() => new Scene(s_ActiveHandle);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(Find(sceneName), mode, false, sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Load(Find(sceneName), mode, true, sceneName);

        static Registration Find(string name)
        {
            foreach (Registration r in s_BuildScenes)
                if (r.Name == name)
                    return r;
            return null;
        }

        static AsyncOperation Load(Registration reg, LoadSceneMode mode, bool async, string asked)
        {
            if (reg == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            // Outside a frame step, a plain LoadScene swaps scenes before it returns, whereas
            // Unity loads it in the next frame. Inside a step, the load is queued and
            // RunPendingLoads performs it at the end of the frame.
            if (!async && !Engine.InStep)
            {
                LoadNow(reg, mode);
                return null;
            }
            var op = async ? new AsyncOperation() : null;
            s_Pending.Add(new PendingLoad { Scene = reg, Mode = mode, Operation = op, RequestFrame = Lifecycle.s_Frame });
            return op;
        }

        // Called by the frame loop at the end of each frame: loads whose time has come.
        internal static void RunPendingLoads()
        {
            foreach (PendingLoad p in s_Pending.ToArray())
            {
                if (p.Operation == null)
                {
                    s_Pending.Remove(p);
                    LoadNow(p.Scene, p.Mode);
                    continue;
                }
                if (p.RequestFrame >= Lifecycle.s_Frame)
                    continue;
                if (!p.Operation.allowSceneActivation)
                    continue;
                s_Pending.Remove(p);
                LoadNow(p.Scene, p.Mode);
                p.Operation.Complete();
            }
        }

        static void Unload(int handle)
        {
            foreach (GameObject go in Lifecycle.RootsOfScene(handle))
                Lifecycle.DestroyNow(go);
            if (s_Scenes.TryGetValue(handle, out SceneInfo info))
                info.Loaded = false;
        }

        static void LoadNow(Registration reg, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                var handles = new List<int>();
                foreach (KeyValuePair<int, SceneInfo> kv in s_Scenes)
                    if (kv.Key != DontDestroyOnLoadHandle && kv.Value.Loaded)
                        handles.Add(kv.Key);
                foreach (int h in handles)
                    Unload(h);
                Lifecycle.RunDestroys();
            }
            int handle = ++s_NextHandle;
            s_Scenes[handle] = new SceneInfo { Name = reg.Name, Loaded = true };
            if (mode == LoadSceneMode.Single || !GetActiveScene().isLoaded)
                s_ActiveHandle = handle;
            Placeholders.BuildScene(reg.Name, reg.RootTypes, handle);
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        internal static void Register(string name, Type[] rootTypes)
        {
            Registration reg = Find(name);
            if (reg == null)
                s_BuildScenes.Add(new Registration { Name = name, RootTypes = rootTypes });
            else
                reg.RootTypes = rootTypes;
        }

        internal static void ResetState()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Scenes[DontDestroyOnLoadHandle] = new SceneInfo { Name = "DontDestroyOnLoad", Loaded = true };
            s_NextHandle = 1;
            s_ActiveHandle = 1;
            s_Scenes[1] = new SceneInfo { Name = "", Loaded = true };
        }
    }
}
