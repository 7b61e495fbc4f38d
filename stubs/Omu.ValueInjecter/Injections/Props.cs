// Part of the Omu.ValueInjecter stand-in: the public instance properties an injection reads and writes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Omu.ValueInjecter.Injections
{
    internal static class Props
    {
        public static IEnumerable<PropertyInfo> Readable(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetIndexParameters().Length == 0);

        public static IEnumerable<PropertyInfo> Writable(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
    }
}
