/*
 * Contract for reading a variable row's explicit dimension cells through a row context. The column
 * index, the status flags and the domain combination are passed by ref, so one call can advance
 * the column and report cancellation or invalid dimensions. Validation entries are appended to the
 * list that is passed in.
 */
using System.Collections.Generic;

using Data;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;

public interface IVariableRowExplicitDimensionProcessor
{
    bool ProcessExplicitDimensions(
        IVariableRowContext context,
        ref int columnIndex,
        IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions,
        List<bool> cellNotNullFound,
        List<TablesImportRowValidationData> validationData,
        ref bool processValuesBeyondCst,
        ref bool cancelImport,
        ref bool areDimensionsValid,
        ref string domainCombination);
}
