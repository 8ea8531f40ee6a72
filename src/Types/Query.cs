/*
 * Wraps a sequence or a list of arguments as an enumerable of objects that scripts can iterate.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public class Query: IEnumerable<object>
{
    private readonly IEnumerable<object> collection;
    /// <summary>
    /// Cast is lazy, so each enumeration rereads the source and sees any later changes to it.
    /// </summary>
    public Query(IEnumerable collection) => this.collection = collection.Cast<object>();
    public Query(params object[] values) => collection = values;
    
    public IEnumerator<object> GetEnumerator() => collection.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
