// Stands in for EnsureThat (not served by any registry here): the Guid and range checks the parts
// call.
using System;

namespace EnsureThat
{
    public static class EnsureValueExtensions
    {
        public static Guid IsNotEmpty(this Param<Guid> param)
        {
            if (param.Value == Guid.Empty)
                throw new ArgumentException("Value can not be an empty Guid.", param.Name);
            return param.Value;
        }

        public static T IsGte<T>(this Param<T> param, T limit) where T : IComparable<T>
        {
            if (param.Value.CompareTo(limit) < 0)
                throw new ArgumentOutOfRangeException(param.Name, param.Value, $"Value must be greater than or equal to {limit}.");
            return param.Value;
        }
    }

    /// <summary>Ensure.Guid.X(value, name): the same checks without Ensure.That.</summary>
    public sealed class GuidArg
    {
        public Guid IsNotEmpty(Guid value, string paramName) => Ensure.That(value, paramName).IsNotEmpty();
    }
}
