/*
 * A dimension node that writes a code into a data object's configuration under a path chosen from
 * its Type. GetPath maps Type to a dimension type through HFMDataAdaptor; for custom dimensions it
 * reads a digit from Type to pick Custom1 to Custom4, then returns the matching HFMConstants path.
 * The path is resolved once and cached in _path, so Type must be set before the first SetCode, and
 * later changes to Type are not seen.
 */
using HFM.Constants;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Resources = HFM.Properties.Resources;
using DataAdaptors.Common.Models;
using System;

namespace HFM.Models
{
    internal sealed class HfmDimensionNodeSlim : DimensionNodeSlimBase
    {
        #region Fileds

        private string _path;

        #endregion

        #region Properties

        /// <summary>
        /// Computed on first use, once the caller has set Type, and then cached.
        /// </summary>
        private string Path => this._path ?? (this._path = this.GetPath());

        #endregion

        #region Construction
        #region Interface: IDimensionNodeSlimBase

        public HfmDimensionNodeSlim(string dimensionName, HFM.DataConnections.HFMDataConnection connection)
        {
            this.DimensionName = dimensionName;
            // Only AdaptorInfo is kept from the connection; a null connection throws
            // NullReferenceException.
            this.AdaptorInfo = connection.AdaptorInfo;
        }

        #endregion
        #endregion

        #region Implementation of: IDimensionNodeSlimBase

        /// <summary>
        /// Compares the raw dimension name with the literal "Account", exact and case-sensitive.
        /// </summary>
        public override Boolean CanCreateAdaptor => ("Account" == this.DimensionName);

        public string DimensionName { get; }

        public override global::Data.DataAdaptorInfo AdaptorInfo { get; }
        /// <summary>
        /// Adds or overwrites the entry for this node's path; the cast throws InvalidCastException
        /// if the configuration is not a string-to-string dictionary.
        /// </summary>
        public override void SetCode(global::Data.IGenericDataObject dataObject, String code) {
            ((System.Collections.Generic.IDictionary<String, String>)dataObject.Configuration)[this.Path] = code;
        }

        #endregion

        #region Methods
        private int GetCustomDimensionIndex()
        {
            // Reads the single character at position 16 of Type as the custom index; Substring
            // throws if Type is shorter than 17 characters, and int.Parse throws if that character
            // is not a digit.
            return int.Parse(this.Type.Substring(16, 1));
        }

        private string GetPath()
        {
            switch (HFMDataAdaptor.GetDimensionType(this.Type))
            {
                case HFMDimensionType.Account:
                    return HFMConstants.Instance.AccountPath;

                case HFMDimensionType.Custom:
                    var customItemType = HFMDataAdaptor.GetCustomItemType(this.GetCustomDimensionIndex());
                    switch (customItemType)
                    {
                        case HFMCustomItemType.Custom1:
                            return HFMConstants.Instance.Custom1Path;

                        case HFMCustomItemType.Custom2:
                            return HFMConstants.Instance.Custom2Path;

                        case HFMCustomItemType.Custom3:
                            return HFMConstants.Instance.Custom3Path;

                        case HFMCustomItemType.Custom4:
                            return HFMConstants.Instance.Custom4Path;
                    }
                    // A custom index that maps to none of the four types leaves the switch and
                    // reaches the throw below.
                    break;

                case HFMDimensionType.Entity:
                    return HFMConstants.Instance.EntityPath;

                case HFMDimensionType.Period:
                    return HFMConstants.Instance.PeriodPath;

                case HFMDimensionType.Year:
                    return HFMConstants.Instance.YearPath;

                case HFMDimensionType.Scenario:
                    return HFMConstants.Instance.ScenarioPath;

                case HFMDimensionType.View:
                    return HFMConstants.Instance.ViewPath;

                case HFMDimensionType.Value:
                    return HFMConstants.Instance.ValuePath;

                case HFMDimensionType.Icp:
                    return HFMConstants.Instance.IcpPath;

            }
            throw new ArgumentOutOfRangeException(this.Type);
        }
        #endregion
    }
}
