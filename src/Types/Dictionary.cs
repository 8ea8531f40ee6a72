/*
 * Gives scripts a dictionary whose keys and values are both object, with every constructor passing
 * its arguments straight to the matching base constructor of the generic Dictionary.
 */
using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public class Dictionary : System.Collections.Generic.Dictionary<object, object>
{
    public Dictionary()
    {
    }

    public Dictionary(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Pairs are added one at a time, so a key that appears twice in the collection makes this
    /// constructor throw ArgumentException.
    /// </summary>
    public Dictionary(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>> collection) : base(collection)
    {
    }

    /// <summary>
    /// Without a comparer, keys match by their own Equals and GetHashCode, so a boxed int 1 and a
    /// boxed long 1 are different keys.
    /// </summary>
    public Dictionary(System.Collections.Generic.IEqualityComparer<object> comparer) : base(comparer)
    {
    }

    public Dictionary(System.Collections.Generic.IDictionary<object, object> dictionary) : base(dictionary)
    {
    }

    public Dictionary(int capacity, System.Collections.Generic.IEqualityComparer<object> comparer) : base(capacity, comparer)
    {
    }

    public Dictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    public Dictionary(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>> collection, System.Collections.Generic.IEqualityComparer<object> comparer) : base(collection, comparer)
    {
    }

    public Dictionary(System.Collections.Generic.IDictionary<object, object> dictionary, System.Collections.Generic.IEqualityComparer<object> comparer) : base(dictionary, comparer)
    {
    }
}
