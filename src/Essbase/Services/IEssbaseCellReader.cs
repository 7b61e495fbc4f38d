using System.Collections.Generic;
using Data;
using Essbase.Data;
using Essbase.RefreshLinks.Models;

namespace Essbase.Services
{
    /// <summary>
    /// What EssbaseCellReader offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbaseCellReader
    {
        EssbaseCellData GetCellData(IGenericDataObject dataObject, EssbaseDataConnection connection);
        IReadOnlyList<EssbaseCellData> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects, EssbaseDataConnection connection);
        IReadOnlyList<EssbaseCellData> GetCellsData(RefreshLinksTableGroup tableGroup, EssbaseDataConnection connection);
        IReadOnlyList<EssbaseCellData> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects, bool areAlreadyValidated, bool isPerfect, EssbaseDataConnection connection);
    }
}
