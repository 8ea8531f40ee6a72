using System.Collections.Generic;

namespace Multi.Scripting.Services.Comparers {
    /// <summary>
    /// An equality comparer of <typeparamref name="TOuter"/> values that compares them with a wrapped comparer of <typeparamref name="TInner"/>.
    /// </summary>
    public interface IMultiEqualityComparer<TInner, TOuter> : IEqualityComparer<TOuter> {
        IEqualityComparer<TInner> InnerComparer { get; }
    }
}
