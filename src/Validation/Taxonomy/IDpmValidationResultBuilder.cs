/*
 * Builds DPM validation results: setters collect used anchors, formula text with names and with
 * values, and the evaluation text, and the Create methods produce results.
 */
using System.Collections.Generic;
using EnsureThat;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using Validation.Taxonomy.FormulaParser;
using Validation.Contracts;

namespace Validation.Taxonomy
{
    internal interface IDpmValidationResultBuilder
    {
        void SetUsedAnchors(IEnumerable<string> anchorIds);
        void SetFormulasWithNames(string formula);
        void SetFormulasWithValues(string formula);
        void SetEvaluationResult(string evaluationResult);
        /// <summary>
        /// Takes the computed value, a formatting culture, an error message and a blocking flag.
        /// </summary>
        DpmValidationResult Create(IValueElement result, string formatCulture, string errorMessage, bool isBlocking);
        /// <summary>
        /// The three creators below build results that have no computed value.
        /// </summary>
        DpmValidationResult CreateIgnored();
        DpmValidationResult CreateError();
        DpmValidationResult CreateInvalidDataPointError();
    }
}
