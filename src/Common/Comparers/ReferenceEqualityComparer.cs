/*
 * Treats two values as equal only when they are the same object. It hashes by object identity
 * through RuntimeHelpers.GetHashCode, so any overridden Equals or GetHashCode on T is ignored.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Common.Comparers
{
    public sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T>
    {
        private ReferenceEqualityComparer()
        {
        }

        public bool Equals(T x, T y) => ReferenceEquals(x, y);
        public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);

        public static readonly ReferenceEqualityComparer<T> Instance = new();
    }
}
