/*
 * Names a MappingTable by whatever EnumHelper.GetDescription gives for its Type value, so two
 * tables with the same Type get the same name; null and non-MappingTable items return null before
 * the helper is called.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Helpers;
using Data;

namespace RefreshLinks.DisplayNameProviders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "MappingTableDisplayNameProvider: design ok")]
    internal sealed class MappingTableDisplayNameProvider : IDisplayNameProvider
    {
        public string TryGetDisplayName<T>(T item)
        {
            var mappingTable = item as MappingTable;

            if (mappingTable == null)
            {
                return null;
            }

            return EnumHelper.GetDescription(mappingTable.Type);
        }
    }
}
