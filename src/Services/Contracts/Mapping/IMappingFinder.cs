/*
 * Looks up the entity identifier, the unit value and the closing period category for a data object
 * in a document. It also resolves a mapped value through a supplied IMappingService for a mapping
 * type, a connection and a source value.
 */
using DataAdaptors.Common.Contracts;

namespace Services.Contracts.Mapping
{
    using global::Data;

    public interface IMappingFinder
    {
        string GetEntityIdentifier(IGenericDataObject dataObject, IRatDocument document);

        string GetUnitValue(IGenericDataObject dataObject, IRatDocument document);

        XbrlPeriod GetPeriodCategoryClosing(IGenericDataObject dataObject, IRatDocument document);

        MappedValue GetMappedValue(IMappingService mappingService, MappingIdentifierType mappingType, IGenericDataConnection selectedConnection, string sourceValue);
    }
}
