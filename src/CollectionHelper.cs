/*
 * Small helpers over arrays, lists and dictionaries. IsNullOrEmpty and Shuffle can be called
 * statically or as extensions. Find returns the first array element that matches, or the default
 * value; FindAll yields the dictionary entries whose value matches. Shuffle reorders a list in
 * place with UnityEngine.Random.
 */
using System;
using System.Collections.Generic;

public static class CollectionHelper
{
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static T Find<T>(T[] array, Func<T, bool> match)
    {
        if (array != null)
        {
            foreach (T item in array)
            {
                if (match(item))
                {
                    return item;
                }
            }
        }
        return default(T);
    }

    public static IEnumerable<KeyValuePair<K, V>> FindAll<K, V>(Dictionary<K, V> dictionary, Func<V, bool> match)
    {
        List<KeyValuePair<K, V>> result = new List<KeyValuePair<K, V>>();
        if (dictionary != null)
        {
            foreach (KeyValuePair<K, V> pair in dictionary)
            {
                if (match(pair.Value))
                {
                    result.Add(pair);
                }
            }
        }
        return result;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
