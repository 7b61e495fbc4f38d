/*
 * Two dimension variants. One pairs a name with a mapping identifier type; the other keeps a
 * point-of-view member path in the connection's Configuration, keyed by the dimension's name.
 */
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;

namespace OneStream.Models
{
    public sealed class MappedOneStreamDimension : OneStreamDimension
    {
        public MappingIdentifierType Mapping { get; }

        public MappedOneStreamDimension(string name, MappingIdentifierType mapping)
            : base(name) { Mapping = mapping; }
    }

    public sealed class PovOneStreamDimension : OneStreamDimension
    {
        /// <summary>
        /// An absent key yields an empty string, and Set stores null as an empty string, so reads
        /// and writes agree.
        /// </summary>
        public string GetPath(IGenericDataConnection dataConnection) { return dataConnection.Configuration.TryGetValue(Name, out var path) ? path : string.Empty; }

        public string GetLabel(IGenericDataConnection dataConnection) { return GetPath(dataConnection).Into(GetLabel); }

        public string Set(IGenericDataConnection dataConnection, string path) { return dataConnection.Configuration[Name] = path ?? string.Empty; }

        public PovOneStreamDimension(string name)
            : base(name) { }
    }
}
