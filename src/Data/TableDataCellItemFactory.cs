/*
 * Copies table cells. The anchor is cloned through the injected ITagAnchorFactory, and the cell
 * data, layer metadata and cell codes are cloned as well; the scalar settings are copied directly.
 */
using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class TableDataCellItemFactory : ITableDataCellItemFactory
    {
        private readonly ITagAnchorFactory _tagAnchorFactory;

        public TableDataCellItemFactory(ITagAnchorFactory tagAnchorFactory)
        {
            Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();

            _tagAnchorFactory = tagAnchorFactory;
        }
        
        public ITableDataCellItem Clone(ITableDataCellItem tableDataCellItem)
        {
            // Passing the cloned anchor to the constructor subscribes the new cell to it without
            // raising notifications. CellData is cast to the concrete TableCellData. IsSelected
            // and IsTagAnchorEventsSuspended are not copied, so the copy starts unselected and
            // with events active.
            return new TableDataCellItem(_tagAnchorFactory.Clone(tableDataCellItem.Anchor))
            {
                CellData = (TableCellData) tableDataCellItem.CellData?.Clone(),
                DataType = tableDataCellItem.DataType,
                DisplayableX = tableDataCellItem.DisplayableX,
                DisplayableY = tableDataCellItem.DisplayableY,
                IsReadOnly = tableDataCellItem.IsReadOnly,
                IsStartAnnotation = tableDataCellItem.IsStartAnnotation,
                LayerMetadata = tableDataCellItem.LayerMetadata.Clone().ToList(),
                TableReferenceId = tableDataCellItem.TableReferenceId,
                TagIdRef = tableDataCellItem.TagIdRef,
                CellCodes = tableDataCellItem.CellCodes.Clone().ToList(),
                SaveCellData = tableDataCellItem.SaveCellData,
            };
        }
    }
}
