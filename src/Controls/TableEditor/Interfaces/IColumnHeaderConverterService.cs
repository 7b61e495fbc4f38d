/*
 * Builds column header view models from the layout definition alone, without reading the cell
 * index.
 */
using System.Collections.Generic;

using Controls.TableEditor.ViewModels.Headers;

using Data.Interfaces;

namespace Controls.TableEditor.Interfaces
{
    internal interface IColumnHeaderConverterService
    {
        IEnumerable<BasicHeaderViewModelBase> GetColumnHeaders(ITableLayoutDefinition tableDefinition);
    }
}
