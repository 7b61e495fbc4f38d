/*
 * Returns the same result shape as the Excel template parser but accepts any IVariableRowSource;
 * the taxonomy argument may be null.
 */
using System.Collections.Generic;

using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;

public interface IVariableRowSourceParser
{
    VariableRowImportTemplateParsingResult Parse(
        IVariableRowSource source,
        ApplicationTaxonomy? taxonomy,
        ITableEditor targetTable,
        IReadOnlyCollection<ITableEditor> allTables);
}
