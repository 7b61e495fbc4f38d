using System.Collections.Generic;
using EnsureThat;
using Microsoft.Practices.Unity;
using Calculations.Contracts;
using Validation.Contracts.CustomValidation;
using GalveRia.Data;

namespace Validation.ExpressionCalculator
{
    /// <summary>
    /// Builds the expression data bag from the given anchor ids in a document.
    /// </summary>
    internal interface IExpressionDataFactory
    {
        IExpressionDataBag Create(IEnumerable<string> anchorIds, IRatDocument document);
    }
}
