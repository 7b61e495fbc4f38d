/*
 * Ignores the cell index and layout and returns an empty sequence on every call, so the table
 * editor gets no row header view models from this converter.
 */
namespace Controls.TableEditor.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using Controls.TableEditor.Interfaces;
    using Controls.TableEditor.ViewModels.Headers;

    using Data.Interfaces;

    using EnsureThat;

    internal sealed class RowHeaderConverterService : IRowHeaderConverterService
    {
        public IEnumerable<BasicHeaderViewModelBase> GetRowHeaders(IReadOnlyDictionary<ITableCellData, ITableDataCellItem> cellIndex, ITableLayoutDefinition tableDefinition)
        {
            return Enumerable.Empty<BasicHeaderViewModelBase>();
        }
    }
}
