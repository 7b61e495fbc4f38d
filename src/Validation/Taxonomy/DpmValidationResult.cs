/*
 * Holds the outcome of evaluating one DPM validation formula: pass, fail, error or ignored, along
 * with the formula texts, evaluation text, message and blocking flag. Outside code can only read
 * it; all values are set through the nested builder, which wraps a single instance. The setters
 * store the formula texts and anchors, and a terminal Create method then fixes the outcome and
 * returns that same instance. Because of this, calling a second terminal method or reusing a
 * builder changes results it has already returned.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.Properties;

namespace Validation.Taxonomy
{
    internal sealed class DpmValidationResult
    {
        /// <summary>
        /// AnchorIds starts as an empty list, so it is not null before SetUsedAnchors is called.
        /// </summary>
        public IEnumerable<string> AnchorIds { get; private set; } = new List<string>();
        
        /// <summary>
        /// The constructor is private, so only the nested builder can create an instance.
        /// </summary>
        private DpmValidationResult()
        {
        }

        public DpmValidationResultType Result { get; private set; }

        public string Formula { get; private set; }

        public string FormulaWithValues { get; private set; }
        
        public string EvaluationResult { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool IsBlocking { get; private set; }

        internal sealed class DpmValidationResultBuilder : IDpmValidationResultBuilder
        {
            /// <summary>
            /// Each builder creates this object once, and every Create method returns it.
            /// </summary>
            private readonly DpmValidationResult _result;

            public DpmValidationResultBuilder()
            {
                _result = new DpmValidationResult();
            }

            public void SetUsedAnchors(IEnumerable<string> anchorIds)
            {
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(anchorIds, nameof(anchorIds)), null);

                // ToList copies the sequence, so later changes to the caller's collection do not
                // reach the result.
                _result.AnchorIds = anchorIds.ToList();
            }
            
            public void SetFormulasWithNames(string formula)
            {
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(formula, nameof(formula)), null);

                _result.Formula = formula;
            }

            public void SetFormulasWithValues(string formula)
            {
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(formula, nameof(formula)), null);

                _result.FormulaWithValues = formula;
            }

            public void SetEvaluationResult(string evaluationResult)
            {
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(evaluationResult, nameof(evaluationResult)), null);

                _result.EvaluationResult = evaluationResult;
            }

            public DpmValidationResult CreateIgnored()
            {
                _result.Result = DpmValidationResultType.Ignored;
                // An ignored result shows no substituted formula, but any names formula, anchors
                // or evaluation text set earlier are kept.
                _result.FormulaWithValues = string.Empty;

                return _result;
            }

            public DpmValidationResult Create(FormulaParser.IValueElement result, string formatCulture, string errorMessage, bool isBlocking)
            {
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(result, nameof(result)), null);
                EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(formatCulture, nameof(formatCulture)), null);

                // A value that is not boolean, such as a number, cannot mean pass or fail, so it
                // becomes an Error that still keeps the blocking flag.
                var booleanResult = result as FormulaParser.BooleanValue;
                if (booleanResult == null)
                {
                    _result.IsBlocking = isBlocking;
                    return CreateError();
                }

                _result.Result = booleanResult.Value ?
                                                    DpmValidationResultType.Pass :
                                                    DpmValidationResultType.Fail;

                // The message is kept only for a failure, so a passing result has a null
                // ErrorMessage.
                _result.ErrorMessage = _result.Result == DpmValidationResultType.Fail ? errorMessage : null;
                
                _result.IsBlocking = isBlocking;

                // This replaces any text given earlier through SetEvaluationResult.
                _result.EvaluationResult = GetEvaluationResult(booleanResult, formatCulture);

                return _result;
            }

            public DpmValidationResult CreateError()
            {
                _result.Result = DpmValidationResultType.Error;
                
                // The evaluation text becomes the enum name, "Error".
                _result.EvaluationResult = DpmValidationResultType.Error.ToString();

                return _result;
            }

            public DpmValidationResult CreateInvalidDataPointError()
            {
                // This reuses CreateError and then writes the resource message into
                // FormulaWithValues, replacing any text set earlier.
                CreateError();

                _result.FormulaWithValues = Validation.Properties.Resources.DpmValidationResultInvalidDataPoints;

                return _result;
            }

            private string GetEvaluationResult(FormulaParser.BooleanValue result, string formatCulture)
            {
                // A plain boolean is reported through its own ToString. An interval boolean is
                // reported by its delta instead.
                var intervalResult = result as FormulaParser.IntervalBooleanValue;
                if (intervalResult == null)
                {
                    return result?.ToString();
                }

                return GetIntervalResultString(intervalResult, formatCulture);
            }

            private string GetIntervalResultString(FormulaParser.IntervalBooleanValue intervalValue, string formatCulture)
            {
                // An unknown culture name makes the CultureInfo constructor throw.
                var intervalCulture = new System.Globalization.CultureInfo(formatCulture);

                // The number of decimals comes from the culture. For "en-US" that is 2, so the
                // format is "N2" and a delta of 1234.5 becomes "1,234.50".
                return intervalValue.Delta.ToString(string.Format("N{0}", intervalCulture.NumberFormat.NumberDecimalDigits), intervalCulture);
            }
        }
    }
}
