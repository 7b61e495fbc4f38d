using Data;
using DataAdaptors.Common.GenericDataConnection;
using Essbase.Properties;

namespace Essbase.Services
{
    /// <summary>
    /// What DataObjectValidator offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IDataObjectValidator
    {
        DataAdaptorValidationResult GetValidationResult(IGenericDataObject completeDataObject, EssbaseDataConnection connection);
    }
}
