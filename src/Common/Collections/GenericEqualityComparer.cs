/*
 * Compares values by a key the caller projects from each one, so hash-based collections and
 * Distinct treat objects with equal keys as duplicates.
 */
using System;
using System.Collections.Generic;
using EnsureThat;

namespace Common.Collections
{
    public class GenericEqualityComparer<TSource> : IEqualityComparer<TSource>
    {
        private readonly Func<TSource, object> _keyFunc;

        public GenericEqualityComparer(Func<TSource, object> keyFunc)
        {
            Ensure.That(keyFunc, nameof(keyFunc)).IsNotNull();
            _keyFunc = keyFunc;
        }

        public bool Equals(TSource x, TSource y)
        {
            if (x == null && y == null)
                return true;
            if (x == null || y == null)
                return false;

            // object.Equals treats two null keys as equal and a single null key as unequal.
            return object.Equals(_keyFunc(x), _keyFunc(y));
        }

        public int GetHashCode(TSource obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            return _keyFunc(obj).GetHashCode();
        }
    }
}
