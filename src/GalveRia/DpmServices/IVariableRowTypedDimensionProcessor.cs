/*
 * Contract for reading a variable row's typed dimension cells. Unlike the explicit-dimension
 * contract, it also receives the source and target tables, a header count, a store for new typed
 * domain items, a lookup cache, and a row-to-items map keyed by row id. The ref parameters carry
 * the column position and the outcome flags back to the caller.
 */
using System;
using System.Collections.Generic;

using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;
#nullable enable
public interface IVariableRowTypedDimensionProcessor
{
    void ProcessTypedDimensions(
        IVariableRowContext context,
        ref int columnIndex,
        ITableEditor targetTable,
        ITableEditor table,
        int headerCount,
        List<bool> cellNotNullFound,
        InMemoryTypedDomainItemsRepository newTypedDomainItems,
        TypedDomainItemCache domainMemberByDimensionNames,
        Dictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems,
        string rowUniqueId,
        List<TablesImportRowValidationData> validationData,
        ref bool processValuesBeyondCst,
        ref bool cancelImport,
        ref bool areDimensionsValid,
        ref string? domainCombination);
}
