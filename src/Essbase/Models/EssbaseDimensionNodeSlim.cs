/*
 * Represents one Essbase dimension as a node that can write a member code into a data object's
 * configuration. The constructor resolves, once, the configuration keys for the dimension's label
 * and path from the connection's dimension mappings. SetCode then stores the given code under both
 * keys.
 */
using DataAdaptors.Common.Models;
using Data;

namespace Essbase.Models
{
    internal sealed class EssbaseDimensionNodeSlim : DimensionNodeSlimBase
    {
        /// <summary>
        /// Holds configuration key names rather than member values: Label is the key for the label
        /// entry and Path is the key for the path entry.
        /// </summary>
        private readonly Essbase.Data.MemberInfo _configKeys;

        public EssbaseDimensionNodeSlim(
            EssbaseDimension dimension,
            EssbaseDataConnection connection)
        {
            Dimension = dimension;
            Connection = connection;

            // This must come after both property assignments, because the key lookup reads
            // Dimension and Connection.
            _configKeys = GetConfigKeys(Dimension, Connection);
        }

        public EssbaseDimension Dimension { get; }

        public EssbaseDataConnection Connection { get; }

        public override bool CanCreateAdaptor => true;

        public override DataAdaptorInfo AdaptorInfo => EssbaseDataAdaptor.Info;

        public override void SetCode(IGenericDataObject dataObject, string code)
        {
            // The same code is used as both label and path, so a code "Q1" stores "Q1" under both
            // keys.
            SetConfigValues(dataObject, _configKeys, new Essbase.Data.MemberInfo(code, code));
        }

        private static Essbase.Data.MemberInfo GetConfigKeys(EssbaseDimension dimension, EssbaseDataConnection connection)
        {
            return new Essbase.Data.MemberInfo(
                EssbaseHelper.GetConfigKeyForLabel(dimension.CustomDimension.UniqueName, connection.DimensionMappings),
                EssbaseHelper.GetConfigKeyForPath(dimension.CustomDimension.UniqueName, connection.DimensionMappings));
        }

        private static void SetConfigValues(IGenericDataObject dataObject, Essbase.Data.MemberInfo configKeys, Essbase.Data.MemberInfo memberValues)
        {
            // The indexer overwrites any value already held under either key.
            dataObject.Configuration[configKeys.Label] = memberValues.Label;
            dataObject.Configuration[configKeys.Path] = memberValues.Path;
        }
    }
}
