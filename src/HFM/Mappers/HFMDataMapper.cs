/*
 * Translates HFM dimension names and HFMDimensionType values into the member collections of the
 * HFMMetadataCache given to the constructor, into resource display labels and into image URIs.
 * Names are matched exactly and case-sensitively against Account, Custom1 to Custom4, Entity,
 * View, Period, Year, Scenario, Value and Icp. Custom dimensions resolve in two steps:
 * GetCustomDimensionItemType turns a name into an HFMCustomItemType, and that type picks one of
 * the four custom collections. The cache is the only state held, and the mapper only reads from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static HFM.Helpers.Enums;
using HFM.Helpers;
using HFM.Properties;
using Resources = HFM.Properties.Resources;
using GalveRia.HFMDataAdaptor.HFMWebService;

namespace HFM.Mappers
{
    public class HFMDataMapper : HFMDataMapperBase, IHfmDataMapper
    {
        /// <summary>
        /// Each lookup reads the cache's property at call time; nothing is copied into this mapper.
        /// </summary>
        private readonly HFMMetadataCache _metaData;

        public HFMDataMapper(HFMMetadataCache metaData)
        {
            this._metaData = metaData;
        }

        /// <summary>
        /// The second argument is used only for Custom and is ignored for every other type. The
        /// Custom branch casts each member to HFMMetadataCacheItem and builds a new list, so a
        /// member of any other type makes the cast throw InvalidCastException while the list is
        /// built.
        /// </summary>
        public IReadOnlyCollection<object> GetCacheItems(HFMDimensionType type, string customDimensionUniqueName)
        {
            switch (type)
            {
                case HFMDimensionType.Account:
                    return this._metaData.Account;
                case HFMDimensionType.Custom:
                    return this.GetCustomDimensionMembers(customDimensionUniqueName).Cast<HFMMetadataCacheItem>().ToList();
                case HFMDimensionType.Entity:
                    return this._metaData.Entites;
                case HFMDimensionType.Period:
                    return this._metaData.Periods;
                case HFMDimensionType.Year:
                    return this._metaData.Years;
                case HFMDimensionType.Scenario:
                    return this._metaData.Scenarios;
                case HFMDimensionType.View:
                    return this._metaData.Views;
                case HFMDimensionType.Value:
                    return this._metaData.Values;
                case HFMDimensionType.Icp:
                    return this._metaData.ICPs;
            }
            // Reached for any enum value without a case, for instance a value cast from an
            // undefined integer.
            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        public IReadOnlyCollection<object> GetCustomDimensionMembers(string customDimensionUniqueName)
        {
            // GetCustomDimensionItemType only returns the four custom types, so the throw below is
            // reached only if that method starts returning something else.
            var customItemType = GetCustomDimensionItemType(customDimensionUniqueName);
            switch (customItemType)
            {
                case HFMCustomItemType.Custom1:
                    return this._metaData.Custom1;
                case HFMCustomItemType.Custom2:
                    return this._metaData.Custom2;
                case HFMCustomItemType.Custom3:
                    return this._metaData.Custom3;
                case HFMCustomItemType.Custom4:
                    return this._metaData.Custom4;
            }
            throw new ArgumentOutOfRangeException("type", customItemType, null);
        }

        public HFMCustomItemType GetCustomDimensionItemType(string dimensionUniqueName)
        {
            // Worked case: "Custom3" gives Custom3, while "Custom1", "custom2" (wrong case), an
            // empty string or null all fall to the default and give Custom1.
            switch (dimensionUniqueName)
            {
                case "Custom2":
                    return HFMCustomItemType.Custom2;
                case "Custom3":
                    return HFMCustomItemType.Custom3;
                case "Custom4":
                    return HFMCustomItemType.Custom4;
                default:
                    return HFMCustomItemType.Custom1;
            }
        }

        public string GetDisplayLabel(string dimensionsName)
        {
            // Every dimension name has its own resource string; any other name, including null,
            // throws, unlike GetCustomDimensionItemType, which falls back to Custom1.
            switch (dimensionsName)
            {
                case "Account":
                    return Resources.HFMDataConnectionAccountText;
                case "Custom1":
                    return Resources.HFMDataConnectionCustom1Text;
                case "Custom2":
                    return Resources.HFMDataConnectionCustom2Text;
                case "Custom3":
                    return Resources.HFMDataConnectionCustom3Text;
                case "Custom4":
                    return Resources.HFMDataConnectionCustom4Text;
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
                default:
                    throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
            }
        }

        public string GetCustomDimensionUniqueName(string dimensionsName)
        {
            // Returns the name unchanged for the four custom dimensions and an empty string for
            // any other name or null; passing that empty string on to GetCustomDimensionItemType
            // yields Custom1.
            switch (dimensionsName)
            {
                case "Custom1":
                case "Custom2":
                case "Custom3":
                case "Custom4":
                    return dimensionsName;
            }
            return string.Empty;
        }

        public HFMDimensionType GetHFMType(string dimensionsName)
        {
            // All four custom names collapse to Custom, so a caller also needs
            // GetCustomDimensionUniqueName to tell them apart. For example, "Custom3" gives Custom
            // here and "Custom3" there, and GetCacheItems(Custom, "Custom3") then returns the
            // Custom3 collection.
            switch (dimensionsName)
            {
                case "Account":
                    return HFMDimensionType.Account;
                case "Custom1":
                case "Custom2":
                case "Custom3":
                case "Custom4":
                    return HFMDimensionType.Custom;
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
            throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
        }

        /// <summary>
        /// Returns WPF pack URIs for images compiled as resources into the GalveRia.HFM assembly;
        /// renaming the assembly or moving an image breaks these strings.
        /// </summary>
        public string GetImageSource(HFMDimensionType type)
        {
            // All four custom dimensions share one image because the type carries no custom index;
            // an enum value without a case throws.
            switch (type)
            {
                case HFMDimensionType.Account:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmAccount.png";

                case HFMDimensionType.Custom:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png";

                case HFMDimensionType.Entity:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmEntity.png";

                case HFMDimensionType.Period:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png";

                case HFMDimensionType.Year:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png";

                case HFMDimensionType.Scenario:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmScenario.png";

                case HFMDimensionType.View:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmView.png";

                case HFMDimensionType.Value:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png";

                case HFMDimensionType.Icp:
                    return "pack://application:,,,/GalveRia.HFM;component/Images/HfmIcp.png";
            }
            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        /// <summary>
        /// Gets tokens by examining each available cache
        /// </summary>
        public IReadOnlyCollection<object> GetCacheItemsByConfigrationPath(string path)
        {
            // Matches the same exact names as GetHFMType but goes straight to the cache property.
            // Each custom name therefore reaches its own collection with no Custom1 fallback, and
            // the result is the property's value rather than a new list. An unknown or null path
            // throws.
            switch (path)
            {
                case "Account":
                    return this._metaData.Account;

                case "Custom1":
                    return this._metaData.Custom1;

                case "Custom2":
                    return this._metaData.Custom2;

                case "Custom3":
                    return this._metaData.Custom3;

                case "Custom4":
                    return this._metaData.Custom4;

                case "Entity":
                    return this._metaData.Entites;

                case "Period":
                    return this._metaData.Periods;

                case "Year":
                    return this._metaData.Years;

                case "Scenario":
                    return this._metaData.Scenarios;

                case "View":
                    return this._metaData.Views;

                case "Value":
                    return this._metaData.Values;

                case "Icp":
                    return this._metaData.ICPs;
            }
            throw new ArgumentOutOfRangeException(nameof(path), path, null);
        }

    }
}
