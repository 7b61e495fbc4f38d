/*
 * An account metadata item that also lists its top custom dimension members.
 */
using System.Collections.Generic;

namespace NetSuite.Data.Interfaces
{
    public interface INetSuiteAccountMetadata : INetSuiteMetadataItem
    {
        IReadOnlyCollection<INetSuiteTopCustomDimensionInfo> TopCustoms { get; }
    }
}
