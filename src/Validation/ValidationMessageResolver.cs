/*
 * Turns a formula linkbase assertion result into a message by filling an expression pattern with
 * one display string per resolved variable. A variable's string is its facts' display values
 * joined by commas, or a placeholder when it has no facts. Each fact is shown as table and cell
 * codes for DPM documents and as full tag names otherwise. When a fact belongs to a duplicated
 * fact group, every member of the group is listed inside one bracketed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Taxonomy;
using SuccincT.Options;
using Tagging.Contracts;
using Validation.FormulaLinkbase.Contracts;
using Common.Constants;
using static SuccincT.Functional.PipeExtensions;
using Validation.Properties;

namespace Validation
{
    internal sealed partial class ValidationMessageResolver : IValidationMessageResolver
    {
        private readonly ITaxonomyTagNameService _taxonomyTagNameService;

        public ValidationMessageResolver(
            ITaxonomyTagNameService taxonomyTagNameService)
        {
            Ensure.That(taxonomyTagNameService, nameof(taxonomyTagNameService)).IsNotNull();

            _taxonomyTagNameService = taxonomyTagNameService;
        }

        public string CreateValidationMessage(
            string expressionPattern,
            AssertionResult assertionResult,
            Option<string> missingValuePlaceholder,
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer)
        {
            return GetRuleExpression(expressionPattern, assertionResult, missingValuePlaceholder, document, duplicatedFactGroupsContainer);
        }

        private string GetRuleExpression(
            string expressionPattern,
            AssertionResult assertionResult,
            Option<string> missingValuePlaceholder,
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer)
        {
            // Variable i fills placeholder {i} in pattern order. A pattern index at or beyond the
            // number of resolved variables makes string.Format throw FormatException.
            return string.Format(
                expressionPattern,
                assertionResult.ResolvedVariables
                    .Select(v => GetVariableDisplayValues(document, duplicatedFactGroupsContainer, v, missingValuePlaceholder))
                    .ToArray());
        }

        private string GetVariableDisplayValues(
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer,
            VariableResolutionResult variable,
            Option<string> missingValuePlaceholder)
        {
            return string.Join(
                ", ",
                GetVariableDisplayValuesOrFallback(document, duplicatedFactGroupsContainer, variable, missingValuePlaceholder));
        }

        private IEnumerable<string> GetVariableDisplayValuesOrFallback(
            IRatDocument document,
            FactGroupsContainer duplicatedFactGroupsContainer,
            VariableResolutionResult variable,
            Option<string> missingValuePlaceholder)
        {
            if (!variable.FactIds.Any())
            {
                // A supplied placeholder is used as given; otherwise the fallback resource text is
                // wrapped in brackets, built only by this lambda.
                return missingValuePlaceholder.OrValue(() => $"[{Resources.FallbackDisplayValue}]").Yield();
            }

            return variable.FactIds.Select(fi => GetFactDisplayValue(fi, document, duplicatedFactGroupsContainer));
        }

        private string GetFactDisplayValue(string factId, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer)
        {
            return document.IsDPMDocument
                ? GetCellCode(factId, document, duplicatedFactGroupsContainer)
                : GetTagName(factId, document, duplicatedFactGroupsContainer);
        }

        private static string GetCellCode(string factId, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer)
        {
            // Fact ids missing from the tag collection are treated as filing indicators and shown
            // with a fixed label instead of cell codes.
            if (!document.XbrlTags.Contains(factId))
            {
                return $"[{Resources.FilingIndicatorFactName}]";
            }

            return GetCells(factId, document, duplicatedFactGroupsContainer)
                .Select(c => CreateTableCellReferenceCode(document, c))
                .Into(CreateFactDisplayValue);
        }

        private static IEnumerable<ITableDataCellItem> GetCells(string factId, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer)
        {
            // Each tag maps to the table cell its anchor points at, so a group of two duplicated
            // tags yields two cells.
            return GetTags(factId, document, duplicatedFactGroupsContainer)
                .Select(t => document.TableCells.GetCellByAnchorRef(t.AnchorId));
        }

        private static string CreateTableCellReferenceCode(IRatDocument document, ITableDataCellItem cell)
        {
            // Produces the table code found through the anchor's table reference id, a space, then
            // the cell's short codes.
            return $"{GetTableCode(cell.Anchor.TableReferenceId, document)} {GetShortCellCodes(cell)}";
        }

        private static string GetTableCode(string tableReferenceId, ITablesContainer document)
        {
            return document.TableReferences.TryFindById(tableReferenceId).TableCode;
        }

        private static string GetShortCellCodes(ITableDataCellItem cell)
        {
            // Sorting axis names in descending order puts Sheet before Row before Column, and the
            // literal "Z Axis:" code is dropped. For example, column 0010 and row 0020 become
            // "r0020 c0010".
            return string.Join(
                " ",
                cell.CellCodes
                    .OrderByDescending(x => x.Axis.ToString())
                    .Where(x => x.Code != "Z Axis:")
                    .Select(CorrectVariableCellCode));
        }

        private static string CorrectVariableCellCode(CellCode code)
        {
            // Codes that already match the cell code part pattern are only lowercased and get no
            // prefix.
            if (TableRegexConstants.CellCodePart.IsMatch(code.Code))
            {
                return code.Code.ToLower();
            }

            switch (code.Axis)
            {
                case Axis.Column:
                    return $"c{code.Code}";
                case Axis.Row:
                    return $"r{code.Code}";
                case Axis.Sheet:
                    // Sheet codes starting with a digit get an "s" prefix, so 001 becomes s001.
                    // Empty sheet codes and those not starting with a digit are returned
                    // unchanged.
                    return code.Code.Any() && char.IsDigit(code.Code.First()) ? $"s{code.Code}" : code.Code;
            }

            // Any axis other than column, row or sheet throws.
            throw new ArgumentOutOfRangeException($"Unknown '{code.Axis}' cell code axis");
        }

        private static string CreateFactDisplayValue(IEnumerable<string> duplicatedFactNames)
        {
            // For two duplicated facts A and B this gives "[A | B]"; a single fact gives "[A]".
            return $"[{string.Join(" | ", duplicatedFactNames)}]";
        }

        private string GetTagName(string factId, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer)
        {
            return GetTags(factId, document, duplicatedFactGroupsContainer)
                .Select(t => _taxonomyTagNameService.GetTagFullName(t, document))
                .Into(CreateFactDisplayValue);
        }

        private static IEnumerable<IXbrlTag> GetTags(string factId, IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer)
        {
            // A fact in a duplicated group expands to every tag in that group; otherwise the
            // sequence holds just the tag found by its id.
            return duplicatedFactGroupsContainer
                .GetFactGroupByFactId(factId)
                .Cast<IXbrlTag>()
                .DefaultIfEmpty(document.XbrlTags.Find(factId));
        }
    }
}
