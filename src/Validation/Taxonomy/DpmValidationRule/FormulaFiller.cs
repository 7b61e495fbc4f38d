/*
 * Holds a literal piece of formula text that sits between references. The calculation string
 * returns it verbatim, and both display strings pass it through
 * FormulaStringHelper.UnescapeBrackets. Comma and True are shared instances for common fillers;
 * null text is rejected, but empty text is allowed.
 */
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class FormulaFiller : IFormulaPart
    {
        public const string CommaDelimiter = ", ";

        public FormulaFiller(string formulaString)
        {
            Ensure.That(formulaString, "formulaString").IsNotNull();

            _formulaString = formulaString;
        }

        public string ToCalculationString()
        {
            return _formulaString;
        }

        public string ToDisplayNameString()
        {
            return FormulaStringHelper.UnescapeBrackets(_formulaString);
        }

        public string ToDisplayValueString(string formatCulture)
        {
            return FormulaStringHelper.UnescapeBrackets(_formulaString);
        }

        public object Clone()
        {
            return new FormulaFiller(_formulaString);
        }

        public static FormulaFiller Comma = new FormulaFiller(CommaDelimiter);
        public static FormulaFiller True = new FormulaFiller("True");
        private readonly string _formulaString;
    }

}
