// Stands in for EnsureThat (not served by any registry here): the string checks the parts call.
using System;

namespace EnsureThat
{
    public static class EnsureStringExtensions
    {
        public static Param<string> IsNotNullOrWhiteSpace(this Param<string> param)
        {
            if (param.Value == null)
                throw new ArgumentNullException(param.Name);
            if (string.IsNullOrWhiteSpace(param.Value))
                throw new ArgumentException("Value can not be empty or white space.", param.Name);
            return param;
        }
    }
}
