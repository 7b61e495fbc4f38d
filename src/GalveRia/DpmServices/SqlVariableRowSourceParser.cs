/*
 * Produces import template parsing results for SQL-backed variable-row sources. The empty-source
 * overload returns a result with a false first flag, a 0,0 position, a zero count and no
 * dimensions, without reading its source. The full overload asks the import service for the row
 * count, gathers the X-axis explicit dimension info of the target table, builds headers through
 * the base class and returns a result whose count is the number of headers.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Common;
using GalveRia.TaggingInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Sql.Services;

namespace GalveRia.DpmServices
{
    public sealed class SqlVariableRowSourceParser : VariableRowSourceParserBase, ISqlVariableRowSourceParser
    {
        private readonly ISqlImportService _sqlImportService;

        public SqlVariableRowSourceParser(
            ISqlImportService sqlImportService, 
            ITaxonomyService taxonomyService, 
            IValidationService validationService, 
            ITypedDomainItemFactory typedDomainItemFactory, 
            ICurrentDocumentService currentDocumentService) : base(taxonomyService, validationService, typedDomainItemFactory, currentDocumentService)
        {
            _sqlImportService = sqlImportService;
        }

        public Models.VariableRowImportTemplateParsingResult Parse(Models.SqlEmptyVariableRowSource source)
        {
            return new Models.VariableRowImportTemplateParsingResult(
                false,
                new Models.CellPosition(0, 0),
                0,
                new List<TableExplicitDimensionInfo>(),
                false);
        }

        public Models.VariableRowImportTemplateParsingResult Parse(Models.SqlVariableRowSource source, ApplicationTaxonomy taxonomy, ITableEditor targetTable)
        {
            // The count is written back onto source, so after parsing callers see source.RowCount
            // filled in for this context, table and sheet.
            source.RowCount = _sqlImportService.GetRowCount(source.Connection, source.ContextId, source.TableMapping.SqlTable.Name, source.TableMapping.SqlTable.ZAxis);
            var explicitDimensionsInfo = TaggingHelper.GetExplicitElementsInfo(Axis.X, taxonomy, targetTable.Definition);
            var headers = GetHeaders(targetTable,explicitDimensionsInfo, taxonomy, false);

            return new Models.VariableRowImportTemplateParsingResult(
                true,
                new Models.CellPosition(0, 0),
                headers.Count,
                explicitDimensionsInfo,
                false);
        }
    }
}
