// Stands in for SuccincT (not served by any registry here): value.Into(f), which hands a value on
// to a function, and value.Apply(action), which acts on a value and hands it on.
using System;

namespace SuccincT.Functional
{
    public static class PipeExtensions
    {
        public static TResult Into<T, TResult>(this T value, Func<T, TResult> function) => function(value);

        public static T Apply<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }

    /// <summary>Named by the parts' <c>using static</c>; they call nothing in it.</summary>
    public static class F
    {
    }

    /// <summary>Named by a part's <c>using</c> alias; it calls nothing in it.</summary>
    public static class SuccinctFunctionalHelpers
    {
    }
}
namespace SuccincT.Extensions
{
    /// <summary>A part imports this namespace; it calls nothing in it.</summary>
    public static class ImportedNamespace
    {
    }
}
