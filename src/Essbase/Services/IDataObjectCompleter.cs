using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.Mapping;
using System.Linq;

namespace Essbase.Services
{
    /// <summary>
    /// What DataObjectCompleter offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IDataObjectCompleter
    {
        IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document, EssbaseDataConnection connection);
        IGenericDataObject GetMappedValueDataObject(IGenericDataObject dataObject, IRatDocument document, EssbaseDataConnection connection, IMappingFinder mappingFinder);
    }
}
