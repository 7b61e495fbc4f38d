/*
 * Builds an expression data bag from anchor IDs and a document, the same bag type the second
 * calculation overload accepts.
 */
using System.Collections.Generic;
using EnsureThat;
using Unity;
using Calculations.Contracts;
using Validation.Contracts.CustomValidation;
using Data;

namespace Validation.ExpressionCalculator
{
    internal interface IExpressionDataFactory
    {
        IExpressionDataBag Create(IEnumerable<string> anchorIds, IRatDocument document);
    }
}
