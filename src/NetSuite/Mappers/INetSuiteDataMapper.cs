/*
 * Maps between NetSuite dimension names and types. It resolves a dimension name to its type,
 * display label and custom unique name, and returns cached items by dimension type, custom
 * dimension or configuration path. It also converts mapping dimension types to dimension types and
 * gives each type's image source.
 */
using System.Collections.Generic;
using NetSuite.com.netsuite.webservices;
using NetSuite.Helpers;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Mappers
{
    public interface INetSuiteDataMapper
    {
        RecordRef GetCustomDimensionItemType(string dimensionUniqueName);
        string GetImageSource(NetSuiteDimensionType type);
        IReadOnlyCollection<object> GetCacheItems(NetSuiteDimensionType type, string customDimensionUniqueName);
        IReadOnlyCollection<object> GetCustomDimensionMembers(string customDimensionUniqueName);
        IReadOnlyCollection<object> GetCacheItemsByConfigrationPath(string path);

        string GetDisplayLabel(string dimensionsName);
        NetSuiteDimensionType GetNetSuiteType(string dimensionsName);
        string GetCustomDimensionUniqueName(string dimensionsName);
        NetSuiteDimensionType MappingDimensionType2DimensionType(NetSuiteMappingDimensionType mappingType);
    }
}
