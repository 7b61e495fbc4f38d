/*
 * Builds single and multi formula expressions from a scope cell and formula parts, and derives new
 * expressions from existing ones. Every method rejects null arguments before constructing
 * anything. The exploded and clone variants pass the source's scope and formula through Clone
 * rather than reusing them, and the exploded variant also attaches the given inner expressions.
 */
using System.Collections.Generic;
using Common;
using Common.Extensions;
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class FormulaExpressionFactory : IFormulaExpressionFactory
	{
		public FormulaExpression CreateSingleExpression(TableCellReference scope, IEnumerable<IFormulaPart> formula)
		{
			Ensure.That(scope, "scope").IsNotNull();
			Ensure.That(formula, "formula").IsNotNull();

			return new FormulaExpression(scope, formula);
		}

		public MultiFormulaExpression CreateMultiExpression(TableCellReference scope, IEnumerable<IFormulaPart> formula)
		{
			Ensure.That(scope, "scope").IsNotNull();
			Ensure.That(formula, "formula").IsNotNull();

			return new MultiFormulaExpression(scope, formula);
		}

		public MultiFormulaExpression CreateExplodedMultiExpression(MultiFormulaExpression expression, IEnumerable<FormulaExpression> innerExpressions)
		{
			Ensure.That(expression, "expression").IsNotNull();
			Ensure.That(innerExpressions, "innerExpressions").IsNotNull();

			// The source expression's own inner expressions are not carried over. Only
			// innerExpressions is attached, and the multi constructor copies it into a list.
			return new MultiFormulaExpression(
				expression.Scope.Clone<TableCellReference>(),
				expression.Formula.Clone(),
				innerExpressions);
		}

		public FormulaExpression CloneAsSingleExpression(FormulaExpression expression)
		{
			Ensure.That(expression, "expression").IsNotNull();

			// Even when given a MultiFormulaExpression, this builds a plain FormulaExpression, so
			// any inner expressions are dropped.
			return new FormulaExpression(
				expression.Scope.Clone<TableCellReference>(),
				expression.Formula.Clone());
		}
	}
}
