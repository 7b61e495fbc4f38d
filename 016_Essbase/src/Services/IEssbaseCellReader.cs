using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Collections;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Models;
using Essbase.ConfigureParameters;
using Essbase.Data;
using Essbase.Data.Exceptions;
using Essbase.Data.Interfaces;
using Essbase.RefreshLinks.Models;
using Prism.Logging;
using Services.Contracts.Data;
using DataAdaptors.Common.Exceptions;
using System.Threading;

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
