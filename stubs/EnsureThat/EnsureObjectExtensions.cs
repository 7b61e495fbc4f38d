// Stands in for EnsureThat (not served by any registry here): the null checks the parts call.
using System;

namespace EnsureThat
{
    public static class EnsureObjectExtensions
    {
        /// <summary>
        /// Throws ArgumentNullException, or the exception that <paramref name="exceptionFn"/> hands
        /// in (<c>t => t.Custom(p => ...)</c>), when the value is null; returns the value otherwise.
        /// </summary>
        public static T IsNotNull<T>(this Param<T> param, Func<Throws<T>, Exception> exceptionFn = null)
        {
            if (param.Value == null)
                throw exceptionFn?.Invoke(new Throws<T>(param)) ?? new ArgumentNullException(param.Name);
            return param.Value;
        }
    }

    /// <summary>The exception a failed check throws instead of its own.</summary>
    public sealed class Throws<T>
    {
        private readonly Param<T> _param;

        internal Throws(Param<T> param) => _param = param;

        public Exception Custom(Func<Param<T>, Exception> exceptionFactory) => exceptionFactory(_param);
    }
}
