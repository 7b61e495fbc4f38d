/*
 * Parses an Excel variable-row source into a parsing result for one target table, given all the
 * tables and a taxonomy that may be null.
 */
using System.Collections.Generic;

using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;

public interface IVariableRowImportTemplateParser
{
    VariableRowImportTemplateParsingResult Parse(
        ExcelVariableRowSource source,
        ApplicationTaxonomy? taxonomy,
        ITableEditor targetTable,
        IReadOnlyCollection<ITableEditor> allTables);
}
