/*
 * Creates tag data from a taxonomy node, dimensional validator and id, and exposes the tag,
 * tagging context, numeric type and node type.
 */
using Data;
using TaxonomyData;
using Tagging.TableDefinitionTagging.DimensionalValidators;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
	internal interface ITagDataBuilder
	{
		IXbrlTag Tag { get; }
		TaggingContext TaggingContext { get; }
		NumericTypeEnum NumericType { get; }
		string TaxonomyNodeType { get; }

		void Create(TaxonomyNode taxonomyNode, IDimensionalValidator dimensionalValidator, string id, bool isFixedFormatDocument);
	}
}
