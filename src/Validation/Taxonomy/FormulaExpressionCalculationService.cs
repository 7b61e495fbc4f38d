/*
 * Fills the cell references of a formula with values taken from a document, then evaluates the
 * formula. SetCellReferencesValues looks up the document's taxonomy and lets the formula's
 * precalculatable parts compute themselves. It then looks up each cell reference in the caller's
 * cache, falling back to a taxonomy type default or the MissingInDocument marker, and returns the
 * ids of the cells it found. CalculateExpressionResult turns the expression into a calculation
 * string, parses it and returns its value. The two calls share state only through the expression
 * object, so values are set by the first call before the second evaluates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using Validation.Taxonomy.FormulaParser;

namespace Validation.Taxonomy
{
	internal sealed class FormulaExpressionCalculationService : IFormulaExpressionCalculationService
	{
		private readonly ITableCellValueService _tableCellValueService;
		private readonly IDpmTaxonomyService		_dpmTaxonomyService;

		public FormulaExpressionCalculationService(ITableCellValueService tableCellValueService, IDpmTaxonomyService dpmTaxonomyService)
		{
			Ensure.That(tableCellValueService, "tableCellValueService")
				.IsNotNull();

			Ensure.That(dpmTaxonomyService, "dpmTaxonomyService")
				.IsNotNull();

			_tableCellValueService = tableCellValueService;
			_dpmTaxonomyService		= dpmTaxonomyService;
		}

		/// <summary>
		/// Changes the expression in place: every reference's Value is overwritten on each call, so
		/// calling again with another document replaces the earlier values.
		/// </summary>
		public IReadOnlyCollection<string> SetCellReferencesValues(FormulaExpression expression, bool shouldTreatMissingCellReferenceAsZero, IRatDocument document, ITableCellSearchCache cache)
		{
			Ensure.That(expression, "expression")
				.IsNotNull();

		    Ensure.That(document, "document")
                .IsNotNull();

            Ensure.That(cache, "cache")
                .IsNotNull();

			var tableCellReferenceIds = new List<string>();

            // This one taxonomy supplies both the id passed to precalculation and the cell types
            // used for zero defaults.
            var activeTaxonomy = _dpmTaxonomyService.GetTaxonomy(document);

            // Precalculation runs before any cell lookup, so precalculatable parts are already set
            // before the loop fills the references.
            ProcessPrecalculatableExpressions(activeTaxonomy.UniqueId, expression, document);

            // Each reference ends with a value: the found cell, a type default, or the shared
            // MissingInDocument marker.
            foreach (var tableCellReference in expression.GetCellReferences())
            {
                // Lookups go through the cache the caller passes in, not straight through the
                // document.
                var foundCell = cache.FindCellByTableCellCode(tableCellReference, document);
                if (foundCell != null)
                {
                    tableCellReference.Value = foundCell.Value;
                    // Only references found in the document add an id, so the returned list can be
                    // shorter than the reference count, or empty.
                    tableCellReferenceIds.Add(foundCell.Id);
                }
                else if (shouldTreatMissingCellReferenceAsZero)
                {
                    TreatMissingCellReferenceAsZero(tableCellReference, activeTaxonomy);
                }
                else
                {
                    tableCellReference.Value = TableCellEmptyValue.MissingInDocument;
                }
            }

			return tableCellReferenceIds;
		}

		public IValueElement CalculateExpressionResult(FormulaExpression expression)
		{
			Ensure.That(expression, "expression")
				.IsNotNull();

			try
			{
				// A new builder is made on each call, so no parse state carries over between
				// expressions.
				return new BinaryExpressionBuilder()
					.Parse(expression.ToCalculationString())
					.GetValue();
			}
			catch (InvalidOperationException)
			{
				// Only InvalidOperationException becomes ErrorValue.Error; any other exception
				// from parsing or evaluation reaches the caller.
				return ErrorValue.Error;
			}
		}

	    private void ProcessPrecalculatableExpressions(string taxonomyId, FormulaExpression expression, IRatDocument document)
	    {
	        // OfType checks only the direct items of Formula and skips those that are not
	        // precalculatable, so a formula with none does nothing here.
	        var precalculatableExpressions = expression.Formula.OfType<IPrecalculatableExpression>();
	        foreach (var precalculatableExpression in precalculatableExpressions)
	        {
	            precalculatableExpression.Precalculate(taxonomyId, document);
	        }
	    }

        /// <summary>
        /// FindTableCell's result is dereferenced without a check, so the reference must resolve to
        /// a taxonomy cell.
        /// </summary>
        private void TreatMissingCellReferenceAsZero(ITableCellReference cellReference, ApplicationTaxonomy taxonomy)
        {
            var tableCell = _dpmTaxonomyService.FindTableCell(cellReference, taxonomy);
            // The type comes from the taxonomy cell's declared data type and type name, so the
            // default matches that cell rather than the monetary type of MissingInDocument.
            var valueType = new TableCellValueType(tableCell.DataType, tableCell.TypeName);
            cellReference.Value = GetDefaultValue(valueType);
        }

        private ITableCellValue GetDefaultValue(TableCellValueType valueType)
        {
            return _tableCellValueService.GetDefaultValue(valueType);
        }
	}
}
