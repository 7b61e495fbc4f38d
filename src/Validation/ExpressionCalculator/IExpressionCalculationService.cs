/*
 * Evaluates an expression string to an untyped result, working either from anchor IDs plus a
 * document or from an expression data bag that is already built.
 */
using System.Collections.Generic;
using Validation.Contracts.CustomValidation;
using Data;

namespace Validation.ExpressionCalculator
{
    internal interface IExpressionCalculationService
    {
        object GetExpressionResult(string expression, IEnumerable<string> anchorIds, IRatDocument document);
        object GetExpressionResult(string expression, IExpressionDataBag data);
    }
}
