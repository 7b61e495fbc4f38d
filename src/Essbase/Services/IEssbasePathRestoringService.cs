using Data;
using DataAdaptors.Common.GenericDataConnection;
using Essbase.Data;
using System;
using System.Collections.Generic;

namespace Essbase.Services
{
    /// <summary>
    /// What EssbasePathRestoringService offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbasePathRestoringService
    {
        IReadOnlyCollection<(string oldPath, string newPath)> TryRestoreMemberPaths(IGenericDataObject dataObject, EssbaseDataConnection connection);
    }
}
