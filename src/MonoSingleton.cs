/*
 * Base of the game's single-instance MonoBehaviours. Instance returns the registered object; if
 * none is registered it looks for one in the loaded scenes, and if there is none it creates a
 * GameObject named after the type, adds the component and keeps it across scene loads. Awake
 * registers the first instance and OnDestroy unregisters it, so a scene-placed singleton is found
 * again after its scene is reloaded. Subclasses that override Awake or OnDestroy call the base.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // AddComponent runs Awake at once, which registers the new component.
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
