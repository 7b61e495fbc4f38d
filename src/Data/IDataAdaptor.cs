/*
 * Adaptor contract: fills data objects, refreshes linked values across a document, and supplies
 * both the single and the multiple configuration view models.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Contracts;

namespace Data
{
    public interface IDataAdaptor
    {
        IGenericDataObject GetDataObject(IGenericDataObject dataObject, string typeName);

        /// <summary>
        /// statusItem is passed by ref so the caller sees a replaced status; C# forbids ref
        /// parameters in iterators, so implementations cannot use yield return here.
        /// </summary>
        IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn);

        DataAdaptorInfo GetInfo();

        ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel();

        IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel();

        bool CheckConnectionNotInUse(
           IRatDocument document, IGenericDataConnection connection);

        IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections);

        bool OpenSingleEdit(string taxonomyNodeType);


        bool UpdateAfterSingleEdit(string taxonomyNodeType);
    }
}
