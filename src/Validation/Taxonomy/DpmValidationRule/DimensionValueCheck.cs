/*
 * Checks the value of every typed domain item of one dimension against a like pattern.
 * Precalculation fetches the items by taxonomy id and dimension name, keeps the ones that do not
 * match, and turns each into a failure keyed by its first table cell.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using EnsureThat;
using Validation.Taxonomy.FormulaParser.Operators;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class DimensionValueCheck : DocumentElementValueCheck
	{
		public DimensionValueCheck(string elementName, string pattern)
			: base(elementName, pattern)
		{
		}

		public override object Clone()
		{
			// The clone starts with an empty failure list, because only the element name and
			// pattern carry over.
			return new DimensionValueCheck(ElementName, Pattern);
		}

		protected override void PrecalculateImpl(string taxonomyId, IRatDocument document)
		{
			var items = document.TypedDomainItems.GetItemsByDimensionName(taxonomyId, ElementName);

			Failures.AddRange(GetFailedItems(items).Select(item => CreateFailure(item, document)));
		}

		private IEnumerable<ITypedDomainItem> GetFailedItems(IEnumerable<ITypedDomainItem> typedDomainItems)
		{
			var likeOperator = new LikeOperator();

			// The filter is lazy and runs when PrecalculateImpl enumerates it, and one
			// LikeOperator serves every item.
			return typedDomainItems.Where(i => !likeOperator.GetResult(i.ElementValue, Pattern));
		}

		private DocumentElementValueCheckFailure CreateFailure(ITypedDomainItem item, IRatDocument document)
		{
			return new DocumentElementValueCheckFailure(GetTableCellReferenceCode(item, document), item.ElementValue);
		}

		private string GetTableCellReferenceCode(ITypedDomainItem item, IRatDocument document)
		{
			// An item with no table cell gets an empty reference, so its failure sorts first in
			// the display string.
			if (!item.TableCellCodes.Any())
			{
				return string.Empty;
			}

			var cell = item.TableCellCodes.First();

			// For example, table code "T1" and cell code "R1C1" give "T1 R1C1".
			return GetTableCode(cell.TableId, document) + " " + cell.CellCode;
		}
	}
}
