// Stands in for EnsureThat (not served by any registry here): the null checks the parts call with
// the parameter's name beside the value (EnsureArg.IsNotNull(x[, n]), x.IsNotNull(n),
// Ensure.That(x).IsNotNull(n)).
using System;

namespace EnsureThat
{
    public static class EnsureArg
    {
        public static T IsNotNull<T>(this T value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
            return value;
        }

        public static T IsNotNull<T>(this Param<T> param, string paramName) => IsNotNull(param.Value, paramName);

        public static T IsNotNull<T>(T value) => IsNotNull(value, null);
    }
}
