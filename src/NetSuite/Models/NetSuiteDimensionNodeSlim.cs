/*
 * Represents a NetSuite dimension node that writes a member code into a data object's
 * configuration under the key for its dimension. The key is worked out from Type on first use and
 * then cached. Only the node whose label matches the account dimension text can create an adaptor.
 */
using System;
using Data;
using DataAdaptors.Common.Models;
using NetSuite.Constants;
using NetSuite.DataConnections;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Models
{
    sealed class NetSuiteDimensionNodeSlim : DimensionNodeSlimBase
    {
        readonly NetSuiteDataConnection _connection;
        private string _path;

        /// <summary>
        /// Computed once on first read, so later changes to Type do not change it.
        /// </summary>
        string Path => _path ?? (_path = GetPath());

        public NetSuiteDimensionNodeSlim(NetSuiteDataConnection connection)
        {
            _connection = connection;
        }

        public override bool CanCreateAdaptor
        {
            get { return DisplayLabel == Properties.Resources.NetSuiteDataConnectionAccountText; }
        }

        public override DataAdaptorInfo AdaptorInfo
        {
            get { return NetSuiteDataAdaptor.Info; }
        }

        public override void SetCode(IGenericDataObject dataObject, string code)
        {
            dataObject.Configuration[Path] = code;
        }

        string GetPath()
        {
            // Reads the single character at index 28 of Type as a 1-based custom segment number,
            // so only numbers 1 to 9 can be expressed; for example, "3" selects CustomSegments[2].
            int GetCustomDimensionIndex()
            {
                return int.Parse(Type.Substring(28, 1));
            }

            NetSuiteDimensionType? type = NetSuiteDataAdaptor.GetDimensionType(Type);
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case NetSuiteDimensionType.Account:
                        return NetSuiteConstants.Instance.AccountPath;
                    case NetSuiteDimensionType.Classification:
                        return NetSuiteConstants.Instance.ClassificationPath;
                    case NetSuiteDimensionType.CustomSegment:
                        return _connection.MetaData.CustomSegments[GetCustomDimensionIndex() - 1].Label + "Path";
                    case NetSuiteDimensionType.Department:
                        return NetSuiteConstants.Instance.DepartmentPath;
                    case NetSuiteDimensionType.Entity:
                        return NetSuiteConstants.Instance.EntityPath;
                    case NetSuiteDimensionType.Location:
                        return NetSuiteConstants.Instance.LocationPath;
                }
            }

            // Reached when Type maps to no dimension; Type becomes the exception's parameter name.
            throw new ArgumentOutOfRangeException(Type);
        }
    }
}
