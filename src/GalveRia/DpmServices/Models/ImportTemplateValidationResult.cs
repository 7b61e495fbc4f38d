/*
 * Immutable outcome of checking one table against its import sheet. It pairs the table, sheet name
 * and status with the optional parsing result, and Deconstruct lets callers unpack all four.
 */
using Data.Interfaces;
using EnsureThat;
using SuccincT.Options;

namespace GalveRia.DpmServices.Models
{
    public sealed class ImportTemplateValidationResult
    {
        public ImportTemplateValidationResult(
            ITableEditor table,
            string sheetName,
            ImportTemplateStatus status,
            Option<VariableRowImportTemplateParsingResult> variableRowTableParsingResult)
        {
            // Ensure throws on a null table or option, and on a null, empty or whitespace sheet
            // name, so a built instance always has those values.
            Table = Ensure.That(table, nameof(table)).IsNotNull();
            SheetName = Ensure.That(sheetName, nameof(sheetName)).IsNotNullOrWhiteSpace();
            Status = status;
            VariableRowTableParsingResult = Ensure.That(variableRowTableParsingResult, nameof(variableRowTableParsingResult)).IsNotNull();
        }

        public ITableEditor Table { get; }

        public string SheetName { get; }

        public ImportTemplateStatus Status { get; }

        public Option<VariableRowImportTemplateParsingResult> VariableRowTableParsingResult { get; }

        public void Deconstruct(
            out ITableEditor table,
            out string sheetName,
            out ImportTemplateStatus status,
            out Option<VariableRowImportTemplateParsingResult> variableRowTableParsingResult)
        {
            table = Table;
            sheetName = SheetName;
            status = Status;
            variableRowTableParsingResult = VariableRowTableParsingResult;
        }
    }
}
