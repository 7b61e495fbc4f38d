using System.Reflection;
using System.Windows;

namespace GalveRia
{
    /// <summary>
    /// A utility class for working with the executing application.
    /// </summary>
    public static class ApplicationHelper
    {
        /// <summary>
        /// Gets the product name of the executing application.
        /// </summary>        
        public static string ProductName
        {
            get
            {
                return GetProductName();
            }
        }

        private static string GetProductName()
        {
            // GetEntryAssembly can be null, for example when hosted by unmanaged code, so the
            // null-conditional covers that case.
            var customAttributes = Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyProductAttribute), false);

            if (customAttributes == null || customAttributes.Length == 0)
            {
                // With no entry assembly or no product attribute, an empty string is returned
                // rather than null.
                return string.Empty;
            }

            return (customAttributes[0] as AssemblyProductAttribute)?.Product;
        }
    }
}
