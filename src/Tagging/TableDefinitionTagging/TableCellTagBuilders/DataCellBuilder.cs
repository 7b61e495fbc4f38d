/*
 * Builds the table data cell item for a tagged anchor in two steps. Create makes a read-only item
 * linked to the anchor, with a data type looked up from the node's type. SetTableData then fills
 * in the table position, cell codes and save flag. Create must run first, because SetTableData
 * writes into the item it made.
 */
using System.Linq;
using Common;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Validation;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
    internal sealed class DataCellBuilder : IDataCellBuilder
    {
        private readonly ApplicationTaxonomy _taxonomy;
        private readonly IValidationService _validationService;

        public DataCellBuilder()
        {
        }

        public DataCellBuilder(ApplicationTaxonomy taxonomy, IValidationService validationService)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _taxonomy = taxonomy;
            _validationService = validationService;
        }

        public TableDataCellItem DataCellItem { get; private set; }

        public void Create(ITagAnchor anchor, TaxonomyNode taxonomyNode)
        {
            DataCellItem = new TableDataCellItem(anchor)
                           {
                               TagIdRef = anchor.Id,
                               DataType = _validationService.GetTagDataType(taxonomyNode.Type, _taxonomy),
                               IsReadOnly = true
                           };
        }

        public void SetTableData(ITableCellData dataCell, ITableLayoutDefinition tableDefinition, ITableReference tableReference)
        {
            DataCellItem.TableReferenceId = tableReference.ReferenceId;
            DataCellItem.CellData = dataCell;
            // Positions become 1-based relative to the table's data area; for example, X 7 with
            // column offset 5 gives displayable X 3.
            DataCellItem.DisplayableX = dataCell.X - tableDefinition.ColumnOffset + 1;
            DataCellItem.DisplayableY = dataCell.Y - tableDefinition.RowOffset + 1;
            DataCellItem.CellCodes = GetCellCodes(dataCell, tableReference);
            // Cell data is kept for saving only when the table definition is typed dimensional.
            DataCellItem.SaveCellData = tableDefinition.IsTypedDimensional;
        }

        private System.Collections.Generic.List<CellCode> GetCellCodes(ITableCellData dataCell, ITableReference tableReference)
        {
            // Union merges the cell's codes with the table reference's codes, cell codes first,
            // and drops duplicates by CellCode equality.
            return dataCell.CellCodes.Union(tableReference.CellCodes)
                           .ToList();
        }
    }
}
