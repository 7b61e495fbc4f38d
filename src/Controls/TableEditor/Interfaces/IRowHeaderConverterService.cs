/*
 * Builds row header view models; unlike column headers, these also read the cell index alongside
 * the layout definition.
 */
using System.Collections.Generic;

using Controls.TableEditor.ViewModels.Headers;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface IRowHeaderConverterService
    {
        IEnumerable<BasicHeaderViewModelBase> GetRowHeaders(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition);
    }
}
