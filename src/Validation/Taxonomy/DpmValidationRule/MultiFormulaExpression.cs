/*
 * A formula expression that is evaluated through several inner expressions. Before explosion
 * InnerExpressions is empty, so DoesRequireInnerExplosion is true and cell references come from
 * the base formula. Once it has been built with inner expressions, the cell references, the
 * calculation string and the display values all come from them instead.
 */
using System.Collections.Generic;
using Common;
using Common.Extensions;
using EnsureThat;
using System.Linq;
using Validation.Taxonomy.FormulaParser;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class MultiFormulaExpression : FormulaExpression
	{
		/// <summary>
		/// The three-argument constructor copies this into a list, so later changes to the passed
		/// sequence do not affect it.
		/// </summary>
		public IEnumerable<FormulaExpression> InnerExpressions { get; } = new List<FormulaExpression>();

		public MultiFormulaExpression(TableCellReference scope, IEnumerable<IFormulaPart> baseFormula)
			: base(scope, baseFormula)
		{
		}

		public MultiFormulaExpression(TableCellReference scope, IEnumerable<IFormulaPart> baseFormula, IEnumerable<FormulaExpression> innerExpressions)
			: base(scope, baseFormula)
		{
			Ensure.That(innerExpressions, "innerExpressions").IsNotNull();

			InnerExpressions = innerExpressions.ToList();
		}

		public override object Clone()
		{
			// Inner expressions are not passed on, so the copy is unexploded again.
			return new MultiFormulaExpression(Scope.Clone<TableCellReference>(), Formula.Clone());
		}

		public override bool DoesRequireInnerExplosion
		{
			// This is true before explosion, whatever the base formula reports.
			get { return !InnerExpressions.Any() || base.DoesRequireInnerExplosion; }
		}

		public override IEnumerable<ITableCellReference> GetCellReferences()
		{
			return HasInnerExpressionsBeenExploded() ? InnerExpressions.SelectMany(e => e.GetCellReferences()) : base.GetCellReferences();
		}

		public override string ToCalculationString()
		{
			// Each inner expression is parsed and evaluated on its own and the results are joined,
			// for example "True, False". The result is an empty string when there are no inner
			// expressions.
			return string.Join(", ", InnerExpressions.Select(GetExpressionResult));
		}

		public override string ToDisplayValueString(string formatCulture)
		{
			Ensure.That(formatCulture, "formatCulture").IsNotNull();

			// First throws on an empty sequence, so displaying a value needs an exploded
			// expression.
			SetDisplayValuesFromFirstInnerExpression();

			return base.ToDisplayValueString(formatCulture);
		}

		private bool HasInnerExpressionsBeenExploded()
		{
			return InnerExpressions.Any();
		}

		private string GetExpressionResult(FormulaExpression expression)
		{
			return new BinaryExpressionBuilder().Parse(expression.ToCalculationString()).GetValue().ToString();
		}

		private void SetDisplayValuesFromFirstInnerExpression()
		{
			var displayCells = GetCellReferenceHolders().SelectMany(h => h.GetCellReferences()).ToList();

			var innerCells = InnerExpressions.First().GetCellReferences().ToList();

			foreach (var displayCell in displayCells)
			{
				// Cells are matched with Equals, and a display cell without a match in the first
				// inner expression keeps its current value.
				var innerCell = innerCells.FirstOrDefault(c => c.Equals(displayCell));

				if (innerCell != null)
				{
					displayCell.Value = innerCell.Value;
				}
			}
		}
	}
}
