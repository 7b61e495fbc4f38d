/*
 * A dimension node for HFM_11_1_2_3_DataConnection that writes a code into a data object's
 * configuration under a path derived from the prefix of its Type string. Fixed dimensions map to
 * paths on HFM_11_1_2_3_Constants. Custom ones take the text after the custom prefix and resolve
 * it through HFMHelper.GetPathConfigKey with the connection's CustomDimensionMappings. The path is
 * computed on first use and cached, so Type and the mappings must be ready before SetCode is first
 * called.
 */
using DataAdaptors.Common.Models;
using GalveRia.HFMDataAdaptor;
using System;
using HFM.Constants;
using HFM.DataConnections;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;
using Resources = HFM.Properties.Resources;

namespace HFM.Models
{
    internal sealed class Hfm_11_1_2_3_DimensionNodeSlim : DimensionNodeSlimBase
    {
        #region Fileds

        /// <summary>
        /// Kept for its CustomDimensionMappings, which GetPath reads only for custom nodes.
        /// </summary>
        private readonly HFM_11_1_2_3_DataConnection _connection;
        private string _path;

        #endregion

        #region Properties

        private string Path => this._path ?? (this._path = this.GetPath());

        #endregion

        #region Construction
        #region Inherited from DimensionNodeSlimBase and Interface IDimensionNodeSlimBase

        public Hfm_11_1_2_3_DimensionNodeSlim(HFM_11_1_2_3_DataConnection connection)
        {
            this._connection = connection;
            this.AdaptorInfo = connection.AdaptorInfo;
        }
        #endregion
        #endregion

        #region Implementation of: IDimensionNodeSlimBase

        /// <summary>
        /// Compares the display label with the account resource text, so adaptor creation follows
        /// the label rather than Type.
        /// </summary>
        public override Boolean CanCreateAdaptor => (Resources.HFMDataConnectionAccountText == this.DisplayLabel);

        public override global::Data.DataAdaptorInfo AdaptorInfo { get; }

        public override void SetCode(global::Data.IGenericDataObject dataObject, String code)
        {
            ((System.Collections.Generic.IDictionary<String, String>)dataObject.Configuration)[this.Path] = code;
        }

        #endregion

        #region Methods
        private string GetPath()
        {
            if (this.Type.StartsWith("hfm11123:AccountHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.AccountPath;
            }

            if (this.Type.StartsWith("hfm11123:CustomHeader_"))
            {
                // For a Type of "hfm11123:CustomHeader_Region" the name passed on is "Region"; a
                // bare prefix passes an empty name.
                var name = this.Type.Substring("hfm11123:CustomHeader_".Length);
                return HFMHelper.GetPathConfigKey(HFMDimensionType.Custom, name, this._connection.CustomDimensionMappings);
            }

            if (this.Type.StartsWith("hfm11123:EntityHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.EntityPath;
            }

            if (this.Type.StartsWith("hfm11123:ICPHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.IcpPath;
            }

            if (this.Type.StartsWith("hfm11123:ViewHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.ViewPath;
            }

            if (this.Type.StartsWith("hfm11123:ValueHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.ValuePath;
            }

            if (this.Type.StartsWith("hfm11123:YearHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.YearPath;
            }

            if (this.Type.StartsWith("hfm11123:PeriodHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.PeriodPath;
            }

            if (this.Type.StartsWith("hfm11123:ScenarioHeader"))
            {
                return HFM_11_1_2_3_Constants.Instance.ScenarioPath;
            }

            // Any Type matching none of the prefixes throws here, at the first Path access rather
            // than when the node is built.
            throw new InvalidOperationException($"Unknown dimension: {this.Type}!");
        }
        #endregion
    }
}
