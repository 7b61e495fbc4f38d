/*
 * Contract for rewriting expressions between anchor-id and anchor-name form using an expression
 * data bag, and for building those bags from anchors in a document.
 */
using Data;

using System.Collections.Generic;

using Validation.Contracts.CustomValidation;

namespace Validation.Contracts.ExpressionCalculator
{
    public interface IExpressionDataService
    {
        string ConvertToExpressionWithAnchorIds(string expressionWithNames, IExpressionDataBag data);

        string ConvertToExpressionWithAnchorNames(string expressionWithIds, IExpressionDataBag data);

        IExpressionDataBag GetExpressionData(IEnumerable<string> anchorIds, IRatDocument document);

        IExpressionDataBag GetDataObjectsExpressionData(IEnumerable<string> anchorIds, IRatDocument document);

        /// <summary>
        /// Takes neither anchor ids nor a document, unlike the other two bag builders.
        /// </summary>
        IExpressionDataBag GetReportVariablesExpressionData();
    }
}
