// Stands in for EnsureThat (not served by any registry here): the string checks the parts call.
using System;

namespace EnsureThat
{
    public static class EnsureStringExtensions
    {
        public static string IsNotNullOrWhiteSpace(this Param<string> param)
        {
            if (param.Value == null)
                throw new ArgumentNullException(param.Name);
            if (string.IsNullOrWhiteSpace(param.Value))
                throw new ArgumentException("Value can not be empty or white space.", param.Name);
            return param.Value;
        }

        /// <summary>value.IsNotNullOrWhiteSpace(name): the same as Ensure.That(value, name).IsNotNullOrWhiteSpace().</summary>
        public static string IsNotNullOrWhiteSpace(this string value, string paramName) =>
            new Param<string>(paramName, value).IsNotNullOrWhiteSpace();

        public static string IsNotNullOrEmpty(this Param<string> param)
        {
            if (param.Value == null)
                throw new ArgumentNullException(param.Name);
            if (param.Value.Length == 0)
                throw new ArgumentException("Value can not be empty.", param.Name);
            return param.Value;
        }
    }

    /// <summary>Ensure.String.X(value, name): the same checks without Ensure.That.</summary>
    public sealed class StringArg
    {
        public string IsNotNullOrWhiteSpace(string value, string paramName) =>
            Ensure.That(value, paramName).IsNotNullOrWhiteSpace();
    }
}
