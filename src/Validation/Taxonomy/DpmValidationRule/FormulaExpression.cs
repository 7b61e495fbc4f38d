/*
 * Represents a formula as a scope cell reference plus an ordered list of parts. It renders that
 * formula in three ways by concatenating each part's calculation, display-name or display-value
 * string. Parts that are themselves cell-reference containers, including nested expressions,
 * supply the cell references and the inner-explosion flag. Table-reference queries look at the
 * element references and multi-expressions among the parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.Contracts.DpmValidation;
using EnsureThat;
using Common;
using Common.Extensions;
using Common.Helpers;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal class FormulaExpression : ITableCellReferenceContainer, IFormulaPart, ICloneable
    {
        public FormulaExpression(TableCellReference scope, IEnumerable<IFormulaPart> formula)
        {
            Ensure.That(scope, "scope").IsNotNull();
            Ensure.That(formula, "formula").IsNotNull();
            Scope = scope;
            _formula = formula.ToList();
        }

        public TableCellReference Scope { get; }

        public IEnumerable<IFormulaPart> Formula => _formula;

        /// <summary>
        /// Explosion of this expression depends only on the scope, while DoesRequireInnerExplosion
        /// depends only on the parts.
        /// </summary>
        public bool DoesRequireExplosion => Scope.DoesRequireInnerExplosion;

        public virtual bool DoesRequireInnerExplosion => GetCellReferenceHolders().Any(c => c.DoesRequireInnerExplosion);

        public virtual IEnumerable<ITableCellReference> GetCellReferences()
        {
            return GetCellReferenceHolders().SelectMany(h => h.GetCellReferences());
        }

        /// <summary>
        /// Pads separators and turns "==" and "= +" into " = ". For example, "f(x,y)==z" becomes
        /// "f( x , y )  = z".
        /// </summary>
        public virtual string ToCalculationString()
        {
            return string.Concat(Formula.Select(part => part.ToCalculationString()))
                .Replace(",", " , ")
                .Replace(")", " ) ")
                .Replace("(", "( ")
                .Replace("==", " = ")
                .Replace("= +", " = ");
        }

        public virtual string ToDisplayNameString()
        {
            return string.Concat(Formula.Select(p => p.ToDisplayNameString()));
        }

        public virtual string ToDisplayValueString(string formatCulture)
        {
            Ensure.That(formatCulture, "formatCulture").IsNotNull();

            return string.Concat(Formula.Select(p => p.ToDisplayValueString(formatCulture)));
        }

        /// <summary>
        /// Only direct parts are examined and the scope is not; a nested expression part counts
        /// only when it is a MultiFormulaExpression.
        /// </summary>
        public bool DoesReferenceTable(string tableCode)
        {
            Ensure.That(tableCode, "tableCode").IsNotNullOrWhiteSpace();

            return Formula.OfType<ITableElementReference>().Any(r => r.DoesReferenceTable(tableCode)) ||
                Formula.OfType<MultiFormulaExpression>().Any(r => r.DoesReferenceTable(tableCode));
        }

        public bool DoesReferenceTable(string tableCode, string sheetCode)
        {
            Ensure.That(tableCode, "tableCode").IsNotNullOrWhiteSpace();
            Ensure.That(sheetCode, "sheetCode").IsNotNullOrWhiteSpace();

            // When the scope covers all sheets, the sheet code cannot narrow the match, so the
            // check falls back to the table code alone.
            if (Scope.Sheet.IsAll) return DoesReferenceTable(tableCode);

            return Formula.OfType<ITableElementReference>().Any(r => r.DoesReferenceTable(tableCode, sheetCode)) ||
                Formula.OfType<MultiFormulaExpression>().Any(r => r.DoesReferenceTable(tableCode, sheetCode));
        }

        public virtual object Clone()
        {
            // The scope and each part are copied through their clone helpers.
            return new FormulaExpression(Scope.Clone<TableCellReference>(), Formula.Clone());
        }

        public override string ToString()
        {
            return $"\"{Scope}\",\"{ToDisplayNameString()}\"";
        }

        protected IEnumerable<ITableCellReferenceContainer> GetCellReferenceHolders()
        {
            return Formula.OfType<ITableCellReferenceContainer>();
        }

        private readonly List<IFormulaPart> _formula;
    }
}
