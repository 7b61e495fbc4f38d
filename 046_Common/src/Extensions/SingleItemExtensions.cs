using System.Collections.Generic;
using System.Linq;

namespace Common.Extensions {
    public static class SingleItemExtensions {
        /// <summary>
        /// The item first, then the items of tail.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this T head, IEnumerable<T> tail) => Enumerable.Repeat(head, 1).Concat(tail);
    }
}
