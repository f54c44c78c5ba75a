/*
 * Two-level dictionary: the outer key selects an inner dictionary, and the inner key selects the
 * value within it.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Reading a missing outer key adds and returns an empty inner dictionary.
    /// </summary>
    public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> dic;

            TryGetValue(key, out dic);

            return dic;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dic;

        TryGetValue(key1, out dic);

        if (dic == null)
            return false;

        return dic.ContainsKey(key2);
    }
}
