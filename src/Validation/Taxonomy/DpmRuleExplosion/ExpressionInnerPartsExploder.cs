/*
 * Rebuilds a formula expression with its inner parts expanded. A TableCellReference that needs
 * inner explosion is replaced by the cell reference exploder's output. A MultiFormulaExpression is
 * split by the multi-expression exploder, and each piece still needing explosion goes back through
 * Explode. Other parts pass through unchanged, and the factory wraps the result in a new single
 * expression over a clone of the original scope.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class ExpressionInnerPartsExploder : IExpressionInnerPartsExploder
    {
        private readonly ICellReferenceExploder _cellReferenceExploder;
        private readonly IMultiFormulaExpressionExploder _multiExpressionExploder;
        private readonly IFormulaExpressionFactory _expressionFactory;

        public ExpressionInnerPartsExploder(
            ICellReferenceExploder cellReferenceExploder, 
            IMultiFormulaExpressionExploder multiExpressionExploder,
            IFormulaExpressionFactory expressionFactory)
        {
            Ensure.That(cellReferenceExploder, nameof(cellReferenceExploder)).IsNotNull();
            Ensure.That(multiExpressionExploder, nameof(multiExpressionExploder)).IsNotNull();
            Ensure.That(expressionFactory, nameof(expressionFactory)).IsNotNull();

            _cellReferenceExploder = cellReferenceExploder;
            _multiExpressionExploder = multiExpressionExploder;
            _expressionFactory = expressionFactory;
        }

        public FormulaExpression Explode(FormulaExpression expression)
        {
            Ensure.That(expression, nameof(expression)).IsNotNull();

            // SelectMany keeps part order, so each expanded sequence takes the place of the part
            // it came from; the sequence is lazy and runs the exploders only when enumerated.
            IEnumerable<IFormulaPart> explodedFormulaParts = expression.Formula.SelectMany(ProcessPart);
            return _expressionFactory.CreateSingleExpression(expression.Scope.Clone<TableCellReference>(), explodedFormulaParts);
        }

        private IEnumerable<IFormulaPart> ProcessPart(IFormulaPart part)
        {
            // Cell references are tried first; a part that is neither kind is returned on its own.
            if (TryProcessCellReference(part, out IEnumerable<IFormulaPart> explodedParts))
            {
                return explodedParts;
            }

            if (TryProcessMultiExpression(part, out explodedParts))
            {
                return explodedParts;
            }

            return part.Yield();
        }

        private bool TryProcessCellReference(IFormulaPart part, out IEnumerable<IFormulaPart> explodedParts)
        {
            explodedParts = null;
            var cellReference = part as TableCellReference;

            if (cellReference == null)
            {
                return false;
            }

            // A cell reference needing no explosion still counts as handled, so the
            // multi-expression check is never reached for it.
            explodedParts = cellReference.DoesRequireInnerExplosion
                ? _cellReferenceExploder.Explode(cellReference)
                : cellReference.Yield<IFormulaPart>();

            return true;
        }

        private bool TryProcessMultiExpression(IFormulaPart formulaPart, out IEnumerable<IFormulaPart> explodedParts)
        {
            explodedParts = null;
            var multiExpression = formulaPart as MultiFormulaExpression;

            if (multiExpression == null)
            {
                return false;
            }

            // Pieces still needing explosion recurse through Explode, which handles nested multi
            // expressions too; ToList lets the emptiness check and the factory use one
            // enumeration.
            var innerExplodedParts = _multiExpressionExploder
                .ExplodeInnerExression(multiExpression)
                .Select(e => e.DoesRequireInnerExplosion ? Explode(e) : e)
                .ToList();

            // If the split yields no pieces, the part becomes FormulaFiller.True instead of an
            // empty multi expression.
            IFormulaPart expFormulaPart = innerExplodedParts.Any()
                ? (IFormulaPart) _expressionFactory.CreateExplodedMultiExpression(multiExpression, innerExplodedParts)
                : FormulaFiller.True;

            explodedParts = expFormulaPart.Yield();
            return true;
        }
    }
}
