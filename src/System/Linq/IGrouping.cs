/*
 * A sequence of elements that share one key; the key type is covariant.
 */
using System.Collections.Generic;

namespace System.Linq
{
    public interface IGrouping<out TKey, TElement> : IEnumerable<TElement>
    {
        TKey Key { get; }
    }


}
