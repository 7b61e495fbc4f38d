/*
 * Turns dimension names into dimension types, display labels and cached items. Eight fixed names
 * are matched exactly in code; any other name is looked up among the metadata's custom dimensions
 * through TryGetCustomDimension. GetHFMType and GetDisplayLabel throw ArgumentOutOfRangeException
 * for a name that is neither, while the member and unique-name lookups return an empty result
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HFM.Data.Interfaces;
using static HFM.Helpers.Enums;
using HFM.Properties;

namespace HFM.Mappers
{
    /// <summary>
    /// The dimension names of an 11.1.2.3 application: the fixed dimensions by their names, as
    /// HFMDataMapper names them, and any number of custom dimensions by the names the application
    /// gives them.
    /// </summary>
    public partial class HFM_11_1_2_3_DataMapper
    {
        public HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqueName)
        {
            // The first four custom dimensions keep the places of Custom1 to Custom4; the rest are CustomX.
            var index = _metaData.CustomDimensions.ToList().FindIndex(cd => cd.Name == dimensionUniqueName);
            // With custom dimensions A, B, C, D and E, C sits at index 2 and is cast to enum value
            // 2. E, at index 4, gives CustomX, and so does an unknown name, at index -1. The cast
            // relies on the enum's values 0 to 3 being the first four places.
            return index >= 0 && index < 4 ? (HFMCustomItemType)index : HFMCustomItemType.CustomX;
        }

        public IReadOnlyCollection<object> GetCustomDimensionMembers(string customDimensionUniqueName)
        {
            // The cast binds before ??, so an unknown name gives a new empty list rather than
            // null.
            return (IReadOnlyCollection<object>)TryGetCustomDimension(customDimensionUniqueName)?.Members ?? new List<object>();
        }

        public IReadOnlyCollection<object> GetCacheItemsByConfigrationPath(string path)
        {
            var type = GetHFMType(path);
            // Only a custom dimension passes its path on, to say which one it is; a fixed
            // dimension such as Account passes an empty string. An unknown path throws in
            // GetHFMType.
            return GetCacheItems(type, type == HFMDimensionType.Custom ? path : string.Empty);
        }

        public string GetDisplayLabel(string dimensionsName)
        {
            // The cases are exact and case-sensitive, so "ICP" or "account" fall through to the
            // custom lookup and throw unless a custom dimension has that name.
            switch (dimensionsName)
            {
                case "Account":
                    return Resources.HFMDataConnectionAccountText;
                case "Entity":
                    return Resources.HFMDataConnectionEntityText;
                case "View":
                    return Resources.HFMDataConnectionViewText;
                case "Period":
                    return Resources.HFMDataConnectionPeriodText;
                case "Year":
                    return Resources.HFMataConnectionYearText;
                case "Scenario":
                    return Resources.HFMDataConnectionScenarioText;
                case "Value":
                    return Resources.HFMDataConnectionValueText;
                case "Icp":
                    return Resources.HFMDataConnectionICPText;
            }

            var customDimension = TryGetCustomDimension(dimensionsName) ?? throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
            return string.IsNullOrEmpty(customDimension.Alias) ? customDimension.Name : customDimension.Alias;
        }

        public HFMDimensionType GetHFMType(string dimensionsName)
        {
            switch (dimensionsName)
            {
                case "Account":
                    return HFMDimensionType.Account;
                case "Entity":
                    return HFMDimensionType.Entity;
                case "View":
                    return HFMDimensionType.View;
                case "Period":
                    return HFMDimensionType.Period;
                case "Year":
                    return HFMDimensionType.Year;
                case "Scenario":
                    return HFMDimensionType.Scenario;
                case "Value":
                    return HFMDimensionType.Value;
                case "Icp":
                    return HFMDimensionType.Icp;
            }

            return TryGetCustomDimension(dimensionsName) != null ? HFMDimensionType.Custom : throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
        }

        public string GetCustomDimensionUniqueName(string dimensionsName)
        {
            // The lookup matches on Name, so the result is either the argument itself or, for an
            // unknown name, an empty string.
            return TryGetCustomDimension(dimensionsName)?.Name ?? string.Empty;
        }

        private IHfmCustomDimension TryGetCustomDimension(string name)
        {
            // The == comparison is ordinal; if two custom dimensions share a name, the first wins,
            // as with FindIndex above.
            return _metaData.CustomDimensions.FirstOrDefault(cd => cd.Name == name);
        }
    }
}
