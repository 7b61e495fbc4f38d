/*
 * Builds a tag anchor from a tag data builder, a table code and cell codes.
 */
using System.Collections.Generic;
using Data;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
	internal interface ITagAnchorBuilder
	{
		ITagAnchor Anchor { get; }

		void Create(ITagDataBuilder tagCreator, string tableCode, ICollection<CellCode> cellCodes, bool shouldInitialiseDataPoints);
		void NullifyDataPoint();
	}
}
