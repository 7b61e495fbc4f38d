/*
 * Maps dimension types to icon URIs and metadata cache collections for the variant of the data
 * mapper that is backed by application metadata. Every result is read from the cache injected at
 * construction. GetCacheItems returns the cache's own collections for fixed dimensions and finds
 * custom dimensions by name in CustomDimensions. GetImageSource is a plain lookup with no state.
 * The mapping-dimension conversion comes from HFMDataMapperBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HFM.Constants;
using HFM.Data.Interfaces;
using static HFM.Helpers.Enums;
using HFM.Properties;

namespace HFM.Mappers
{
    public partial class HFM_11_1_2_3_DataMapper : HFMDataMapperBase, IHfmDataMapper
    {
        /// <summary>
        /// The cache's properties are read on each GetCacheItems call rather than captured at
        /// construction, so they always reflect the cache's current collections.
        /// </summary>
        private readonly IHfmApplicationMetadataCache _metaData;

        public HFM_11_1_2_3_DataMapper(IHfmApplicationMetadataCache metaData)
        {
            this._metaData = metaData;
        }

        /// <summary>
        /// Returns the same pack URIs as HFMDataMapper.GetImageSource, so an icon change must be
        /// made in both mappers. Unhandled types throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetImageSource(HFMDimensionType type)
        {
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
        /// Non-custom types ignore customDimensionUniqueName, so it may be null for them. For
        /// Custom, a null name matches only a custom dimension whose Name is also null, since ==
        /// compares the two strings directly.
        /// </summary>
        public IReadOnlyCollection<object> GetCacheItems(HFMDimensionType type, string customDimensionUniqueName)
        {
            switch (type)
            {
                case HFMDimensionType.Account:
                    return this._metaData.Account;

                case HFMDimensionType.Custom:
                    // Custom dimensions here are looked up by exact name in the application
                    // metadata, not mapped to a fixed Custom1 to Custom4 slot.
                    var customDimension = this._metaData.CustomDimensions.FirstOrDefault(cd => (cd.Name == customDimensionUniqueName));
                    // FirstOrDefault stops at the first match, so when two custom dimensions share
                    // a name, the members of the later one are never returned.
                    if (customDimension != null)
                        return customDimension.Members;
                    // An unknown or unmatched custom name yields an empty list rather than an
                    // exception, unlike the other unknown-input paths.
                    return new List<object>();

                case HFMDimensionType.Entity:
                    return this._metaData.Entities;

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
            // Only enum values outside the nine handled cases reach this throw, such as an integer
            // cast to HFMDimensionType.
            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
