/*
 * Describes one axis of a cell reference, which is a concrete code, an all-set, or an all-set
 * limited by a filter expression. Instances come only from the two shared singletons or the
 * factory methods, and every property has a private setter.
 */
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class TableCellReferenceCode
    {
        private TableCellReferenceCode()
        {
        }

        public static readonly TableCellReferenceCode IsAllSet = new TableCellReferenceCode { IsAll = true };
        public static readonly TableCellReferenceCode Empty = new TableCellReferenceCode();

        /// <summary>
        /// Empty and IsAllSet keep an empty code string; Create requires non-blank text.
        /// </summary>
        public string Code { get; private set; } = string.Empty;

        public static TableCellReferenceCode Create(string code)
        {
            Ensure.That(code, "code").IsNotNullOrWhiteSpace();

            return new TableCellReferenceCode { Code = code };
        }

        public static TableCellReferenceCode CreateFilteredSet(FormulaExpression filter)
        {
            Ensure.That(filter, "filter").IsNotNull();

            return new TableCellReferenceCode { IsAll = true, Filter = filter };
        }

        public bool IsAll { get; private set; }

        public FormulaExpression Filter { get; private set; }

        /// <summary>
        /// Returns an empty string for a single code; otherwise it returns, for example, "All
        /// Rows", or "All Rows Where " followed by the filter's display name.
        /// </summary>
        public string GetIsAllString(string codeType)
        {
            Ensure.That(codeType, "codeType").IsNotNull();

            if (!IsAll) return string.Empty;
            return "All " + codeType + GetFilterString();
        }

        public override string ToString()
        {
            return IsAll ? "All" : Code;
        }

        private string GetFilterString()
        {
            return Filter != null ? " Where " + Filter.ToDisplayNameString() : string.Empty;
        }
    }
}
