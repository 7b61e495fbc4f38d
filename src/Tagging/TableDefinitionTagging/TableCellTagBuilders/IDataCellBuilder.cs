/*
 * Builds a TableDataCellItem, exposed as DataCellItem, from an anchor and taxonomy node plus the
 * cell, layout and table reference.
 */
using Data;
using Data.Interfaces;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
	internal interface IDataCellBuilder
	{
		TableDataCellItem DataCellItem { get; }

		void Create(ITagAnchor anchor, TaxonomyNode taxonomyNode);
		void SetTableData(ITableCellData dataCell, ITableLayoutDefinition tableDefinition, ITableReference tableReference);
	}
}
