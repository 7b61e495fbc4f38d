/*
 * Gives per-row access to cell values, cell ranges and cell names by column index during a
 * variable row import. It also builds validation entries tied to a cell reference.
 */
using System.Collections.Generic;

using Data;

namespace GalveRia.DpmServices.Models;

public interface IVariableRowContext
{
    bool ShouldUseDimensionNames { get; }
    string? TryGetCellValue(int columnIndex);
    IReadOnlyList<string> GetAllRowCells(int startColumnIndex, int endColumnIndex);
    string GetCellName(int columnIndex);
    TablesImportRowValidationData CreateDimensionValidationData(string cellReference, string validationMessage);
}
