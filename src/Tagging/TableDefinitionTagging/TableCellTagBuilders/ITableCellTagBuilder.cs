/*
 * Builds the tag for one table cell and exposes the tag, its anchor and the data cell item.
 * CreateTag takes the taxonomy node, dimensional validator, id, table code and cell codes, while
 * CreateDataCellItem takes the cell, layout and table reference separately.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using TaxonomyData;
using Tagging.TableDefinitionTagging.DimensionalValidators;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
	internal interface ITableCellTagBuilder
	{
		IXbrlTag Tag { get; }
		ITagAnchor Anchor { get; }
		TableDataCellItem DataCellItem { get; }

		void CreateTag(TaxonomyNode taxonomyNode, IDimensionalValidator dimensionalValidator, string id, bool isFixedFormatDocument, string tableCode, ICollection<CellCode> cellCodes, bool shouldInitialiseDataPoints);
		void NullifyDataPoint();
		void CreateDataCellItem(ITableCellData dataCell, ITableLayoutDefinition tableDefinition, ITableReference tableReference);
	}
}
