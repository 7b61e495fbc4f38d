/*
 * Exports auto-tag rows to Excel in one call, with the rows grouped by section code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Tagging.Contracts;

namespace GalveRia.AutoTagPane;

internal interface IAutoTagPaneExportToExcelService
{
    void Export(IDictionary<string, ObservableCollection<AutoTagRowViewModel>> rowsBySectionCode);
}
