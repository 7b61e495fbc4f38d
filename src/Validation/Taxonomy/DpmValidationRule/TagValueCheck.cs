/*
 * Checks the values of the XBRL facts with the given element name against a like pattern. Facts
 * are mapped to their tag anchors, and anchors with empty data are skipped as not reported. Each
 * remaining value that fails the pattern becomes a failure keyed by the table and cell code of the
 * anchor's cell. The value is passed through GetTrimmedValueIfFixedFormat with the document's DPM
 * flag both when matching and when reporting.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Extensions;
using EnsureThat;
using Validation.Properties;
using Validation.Taxonomy.FormulaParser.Operators;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class TagValueCheck : DocumentElementValueCheck
	{
		public TagValueCheck(string elementName, string pattern)
			: base(elementName, pattern)
		{
		}

		public override object Clone()
		{
			return new TagValueCheck(ElementName, Pattern);
		}

		protected override void PrecalculateImpl(string taxonomyId, IRatDocument document)
		{
			var facts = document.XbrlTags.GetFactsByElementName(ElementName);
			var tagAnchors = document.TagAnchors.GetAnchors(facts.Select(t => t.Id));

			Failures.AddRange(GetFailedItems(tagAnchors, document).Select(i => CreateFailure(i, document)));
		}

		private IEnumerable<ITagAnchor> GetFailedItems(IEnumerable<ITagAnchor> tagAnchors, IRatDocument document)
		{
			var likeOperator = new LikeOperator();

			// The same processed value is used here and in CreateFailure, so the reported value is
			// exactly the one that was tested.
			return GetReportedTagAnchors(tagAnchors).Where(ta => !likeOperator.GetResult(ta.Data.GetTrimmedValueIfFixedFormat(document.IsDPMDocument), Pattern));
		}

		private static IEnumerable<ITagAnchor> GetReportedTagAnchors(IEnumerable<ITagAnchor> tagAnchors)
		{
			// Null or empty anchor values count as not reported and never fail the pattern.
			return tagAnchors.Where(ta => !string.IsNullOrEmpty(ta.Data.Value));
		}

		private DocumentElementValueCheckFailure CreateFailure(ITagAnchor item, IRatDocument document)
		{
			return new DocumentElementValueCheckFailure(GetTableCellReferenceCode(item, document), item.Data.GetTrimmedValueIfFixedFormat(document.IsDPMDocument));
		}

		private string GetTableCellReferenceCode(ITagAnchor tagAnchor, IRatDocument document)
		{
			// Each failing anchor must have a cell, because the lookup result is used without a
			// check.
			var cell = document.TableCells.GetCellByAnchorRef(tagAnchor.Id);

			return GetTableCode(cell.TableReferenceId, document) + " " + cell.CellReferenceCode;
		}
	}
}
