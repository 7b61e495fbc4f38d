/*
 * Turns SQL variable row sources into import template parsing results, with one overload for each
 * kind of source.
 */
using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;

#nullable enable
public interface ISqlVariableRowSourceParser
{
    VariableRowImportTemplateParsingResult Parse(SqlEmptyVariableRowSource source);
    /// <summary>
    /// Under the enabled nullable annotations, the taxonomy may be null but the target table may
    /// not.
    /// </summary>
    VariableRowImportTemplateParsingResult Parse(SqlVariableRowSource source, ApplicationTaxonomy? taxonomy, ITableEditor targetTable);
}
