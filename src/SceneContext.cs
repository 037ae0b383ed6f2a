/*
 * Describes a scene to load: a display Name, a BuildName that falls back to Name when empty, and
 * an optional MessageTracking.
 */
using UnityEngine;

public class SceneContext
{
    public string Name
    {
        get;
        protected set;
    }


    public string BuildName
    {
        get;
        protected set;
    }

    public MessageTracking MessageTracking
    {
        get;
        protected set;
    }

    public SceneContext(string name, string buildName = null, MessageTracking messageTracking = null)
    {
        Name = name;

        // If not assigned a speical build name, use scene's name as default.
        if (string.IsNullOrEmpty(buildName))
        {
            BuildName = Name;
        }
        else
        {
            BuildName = buildName;
        }

        // A null argument leaves MessageTracking at its default null.
        if (null != messageTracking)
        {
            MessageTracking = messageTracking;
        }
    }
}
