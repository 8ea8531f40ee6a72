/*
 * Gives scripts a list of objects that can also be built from any non-generic enumerable.
 */
using System.Collections;
using System.Linq;

using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public class List : System.Collections.Generic.List<object>
{
    public List()
    {
    }

    public List(int capacity) : base(capacity)
    {
    }
    
    /// <summary>
    /// Cast boxes value-type elements, so an int array of 3 becomes 3 boxed objects.
    /// </summary>
    public List(IEnumerable collection) : base(collection.Cast<object>())
    {
    }
}
