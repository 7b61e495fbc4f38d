// Stands in for Kent.Boogaart.HelperTrinity's extension form of its argument checks
// (`argument.AssertNotNull("name")`).
using System;

namespace Kent.Boogaart.HelperTrinity.Extensions
{
    public static class ArgumentHelperExtensions
    {
        public static void AssertNotNull<T>(this T arg, string argName)
            where T : class
        {
            if (arg == null)
            {
                throw new ArgumentNullException(argName);
            }
        }
    }
}
