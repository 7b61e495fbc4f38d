/*
 * Base for checks that test document element values against a like pattern and report the outcome
 * as an expression. A subclass fills Failures inside PrecalculateImpl, which Precalculate calls
 * after checking the document. The string methods then read that list, so they reflect only values
 * seen by earlier Precalculate calls. An empty list yields the calculation string "True" and the
 * all-ok display text.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using EnsureThat;
using Validation.Properties;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal abstract class DocumentElementValueCheck : IPrecalculatableExpression
	{
		protected readonly string ElementName;
		protected readonly string Pattern;
		/// <summary>
		/// Nothing here clears this list, so a second Precalculate on the same instance appends to
		/// the failures from the first.
		/// </summary>
		protected readonly IList<DocumentElementValueCheckFailure> Failures = new List<DocumentElementValueCheckFailure>();

		protected DocumentElementValueCheck(string elementName, string pattern)
		{
			Ensure.That(elementName, "elementName").IsNotNullOrWhiteSpace();
			Ensure.That(pattern, "pattern").IsNotNullOrWhiteSpace();

			ElementName = elementName;
			// The pattern is stored with brackets already unescaped, and that is also the form
			// ToDisplayNameString shows.
			Pattern = FormulaStringHelper.UnescapeBrackets(pattern);
		}

		public string ToCalculationString()
		{
			// Gives "True" when nothing failed and "False" otherwise.
			return (!Failures.Any()).ToString();
		}

		public string ToDisplayNameString()
		{
			return ElementName + " like " + Pattern;
		}

		public string ToDisplayValueString(string formatCulture)
		{
			if (!Failures.Any())
			{
				return Resources.DocumentElementValueCheck_AllOk;
			}

			return Resources.DocumentElementValueCheck_FailedItems + string.Concat(GetFailureStrings());
		}

		public abstract object Clone();

		public void Precalculate(string taxonomyId, IRatDocument document)
		{
			Ensure.That(document, "document").IsNotNull();

			PrecalculateImpl(taxonomyId, document);
		}

		protected abstract void PrecalculateImpl(string taxonomyId, IRatDocument document);

		protected string GetTableCode(string tableReferenceId, IRatDocument document)
		{
			// The lookup result is used directly, so the id must belong to the document's table
			// references.
			return document.TableReferences.TryFindById(tableReferenceId).TableCode;
		}

		private IEnumerable<string> GetFailureStrings()
		{
			// Failures are ordered by cell reference, and each becomes a line such as T1 R1C1 =
			// "abc" ending in a newline, appended after the failed-items prefix.
			return Failures
				.OrderBy(f => f.CellReference)
				.Select(f => f.CellReference + " = \"" + f.Value + "\"" + System.Environment.NewLine);
		}

		protected class DocumentElementValueCheckFailure
		{
			public DocumentElementValueCheckFailure(string cellReference, string value)
			{
				CellReference = cellReference;
				Value = value;
			}

			public string CellReference { get; }
			public string Value { get; }
		}
	}
}
