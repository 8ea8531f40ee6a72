using System.Collections.Generic;

namespace Multi.Scripting.Services.Comparers {
    /// <summary>
    /// A comparer of <typeparamref name="TOuter"/> values that compares them with a wrapped comparer of <typeparamref name="TInner"/>.
    /// </summary>
    public interface IMultiComparer<TInner, TOuter> : IComparer<TOuter> {
        IComparer<TInner> InnerComparer { get; }
    }
}
