/*
 * Maps a pair of keys to a value through nested dictionaries. The hiding indexer adds an empty
 * inner dictionary for an unknown outer key, while ContainsKey(key1, key2) never adds one.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1,T2,T3> : Dictionary<T1, Dictionary<T2,T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key,new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> temp;
            TryGetValue(key, out temp);
            return temp;
        }
    }

    public bool ContainsKey(T1 key1,T2 key2)
    {
        Dictionary<T2, T3> temp;
        TryGetValue(key1, out temp);
        if (temp == null)
        {
            return false;
        }

        return temp.ContainsKey(key2);
    }
}
