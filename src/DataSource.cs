/*
 * Stores objects in a dictionary keyed by a format string; adding under an existing key replaces
 * the old value.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataSource
{
    protected Dictionary<string, object> dict;

    public DataSource()
    {
        dict = new Dictionary<string, object>();
    }

    public void AddData(string format, object data)
    {
        dict[format] = data;
    }

    public object DataForFormat(string format)
    {
        // A missing key returns null, which looks the same as a stored null, so use HasFormat to
        // tell the two apart.
        if (!HasFormat(format))
        {
            return null;
        }
        return dict[format];
    }

    public bool HasFormat(string format)
    {
        return dict.ContainsKey(format);
    }

    public void Clear()
    {
        dict.Clear();
    }
}
