/*
 * Hands out one shared empty array per element type as a read-only list.
 */
using System.Collections.Generic;


namespace Common.Collections
{
    public static class CollectionEx
    {
        public static IReadOnlyList<TElement> Empty<TElement>()
        {
            return EmptyCollection<TElement>.Instance;
        }
    }
}
