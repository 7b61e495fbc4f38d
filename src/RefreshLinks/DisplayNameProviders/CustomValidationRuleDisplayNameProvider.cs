/*
 * Returns the Name of an item that is an ICustomValidationRuleViewModel; for any other item, or
 * null, the as-cast yields null and so does the method.
 */
using System.Diagnostics.CodeAnalysis;
using Data.Interfaces;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "CustomValidationRuleDisplayNameProvider: design ok")]
    internal sealed class CustomValidationRuleDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            return (item as ICustomValidationRuleViewModel)?.Name;
        }
    }
}
