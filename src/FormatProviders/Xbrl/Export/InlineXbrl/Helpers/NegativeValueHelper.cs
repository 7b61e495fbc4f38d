/*
 * Tells whether an IComparable value is below zero by comparing it with a zero of its own runtime
 * type. That zero is created once per type with Activator.CreateInstance and cached in a shared
 * collection keyed by type, under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Helpers
{
    public static class NegativeValueHelper
    {
        private static readonly KeyedByTypeCollection<object> _zeroValuesByType = new KeyedByTypeCollection<object>();
        private static readonly object _zeroValuesByTypeLock = new object();

        /// <summary>
        /// For example, -3m is compared with a cached 0m and CompareTo returns a negative number,
        /// so the result is true; 0m gives false. A null value fails at GetType, and a reference
        /// type such as string throws ArgumentException.
        /// </summary>
        public static bool IsNegative(IComparable value)
        {
            object zeroValueForType = GetZeroValueForType(value);
            return value.CompareTo(zeroValueForType) < 0;
        }

        private static object GetZeroValueForType(IComparable value)
        {
            var type = value.GetType();
            lock (_zeroValuesByTypeLock)
            {
                if (_zeroValuesByType.Contains(type))
                {
                    return _zeroValuesByType[type];
                }

                var zeroValue = CreateZeroValue(type);
                _zeroValuesByType.Add(zeroValue);
                return zeroValue;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2201", Justification = "This method will never be called with a non-valueType.")]
        private static object CreateZeroValue(Type type)
        {
            if (!type.IsValueType)
            {
                throw new ArgumentException("Non value type is used in comparison to zero");
            }

            return Activator.CreateInstance(type);
        }
    }
}
