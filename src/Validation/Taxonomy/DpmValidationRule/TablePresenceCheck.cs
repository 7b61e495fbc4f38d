/*
 * Checks whether any table whose code begins with the alias has at least one reported value in a
 * document. Precalculate must run before the calculation or display-value string is read; until
 * then, and in clones, both render the default "False". A tag counts as reported when its data
 * value is non-empty, and sheet codes play no part in matching tables.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Common;
using Data;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class TablePresenceCheck : ITableElementReference, IPrecalculatableExpression
    {
        public TablePresenceCheck(string tableAlias)
        {
            Ensure.That(tableAlias, "tableAlias").IsNotNullOrWhiteSpace();

            TableAlias = tableAlias;
        }

        public string TableAlias { get; }

        public string ToCalculationString()
        {
            return _value.ToString();
        }

        public string ToDisplayNameString()
        {
            return TableAlias + " has to be reported";
        }

        public string ToDisplayValueString(string formatCulture)
        {
            return _value.ToString();
        }

        public bool DoesReferenceTable(string tableCode)
        {
            Ensure.That(tableCode, "tableCode").IsNotNullOrWhiteSpace();

            // Matching is by prefix, so alias "t1" also matches a table code such as "t10".
            return tableCode.StartsWith(TableAlias);
        }

        public bool DoesReferenceTable(string tableCode, string sheetCode)
        {
            return DoesReferenceTable(tableCode);
        }

        public void Precalculate(string formatCulture, IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Scans the keys of the document's cell-reference cache for matching tables and stops
            // at the first table that has a reported tag.
            _value = GetDocumentTableCodesForTableAlias(document).Any(tableCode => IsAnyTagFromTableReported(tableCode, document));
        }

        public object Clone()
        {
            return new TablePresenceCheck(TableAlias);
        }

        private IEnumerable<string> GetDocumentTableCodesForTableAlias(IRatDocument document)
        {
            return document.TableCellReferenceCache.Keys.Where(tableCode => tableCode.StartsWith(TableAlias));
        }

        private bool IsAnyTagFromTableReported(string tableCode, IRatDocument document)
        {
            return document.TableCellReferenceCache[tableCode].Values.Any(IsReported);
        }

        private bool IsReported(ITagAnchor tag)
        {
            return !string.IsNullOrEmpty(tag.Data.Value);
        }

        private bool _value;
    }
}
