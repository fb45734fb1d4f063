/*
 * Dictionary lookup returning the stored value, or default(Tvalue) when the key is absent.
 */
using System.Collections.Generic;

public static class DictionaryExtension
{

    public static Tvalue TryGet<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dict, Tkey key)
    {
        Tvalue value;
        dict.TryGetValue(key, out value);
        return value;
    }
}
