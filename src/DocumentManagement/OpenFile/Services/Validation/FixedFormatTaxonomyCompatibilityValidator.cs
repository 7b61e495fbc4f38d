/*
 * Checks that a fixed-format (DPM) document's tables still match the table definitions of its
 * taxonomy; other documents pass at once. Definitions come from the first referenced taxonomy,
 * loaded through the taxonomy service and indexed by DefinitionId. Each table reference must find
 * its definition. Unless that definition has typed rows, the table's cells must have as many
 * distinct row codes and column codes as the definition's data cells. The first table that fails
 * stops the check.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using DocumentManagement.Properties;
using Services.Contracts.Taxonomy;
using SuccincT.Options;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class FixedFormatTaxonomyCompatibilityValidator : IOpenDocumentValidator
    {
        private readonly ITaxonomyService _taxonomyService;

        public FixedFormatTaxonomyCompatibilityValidator(ITaxonomyService taxonomyService)
        {
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();

            _taxonomyService = taxonomyService;
        }

        public OpenDocumentValidationResult Validate(IRatDocument document)
        {
            if (!document.IsDPMDocument)
            {
                return new OpenDocumentValidationResult(true);
            }

            // ToDictionary throws if two definitions share a DefinitionId.
            var definitionIds = GetTaxonomy(document).TableDefinitions.ToDictionary(td => td.DefinitionId);

            foreach (var tableReference in document.TableReferences.GetAllTableReferences())
            {
                // A table whose DefinitionId has no definition yields an empty option, and
                // OrValue(false) turns that into failure.
                bool isValid = definitionIds
                    .TryGetValue(tableReference.DefinitionId).ToOption()
                    .FastMap(td => AreTablesCompatible(td, tableReference, document))
                    .OrValue(false);

                if (!isValid)
                {
                    return CreateFailResult();
                }
            }

            return new OpenDocumentValidationResult(true);
        }

        private ApplicationTaxonomy GetTaxonomy(IRatDocument document)
        {
            // Only the first taxonomy reference is loaded; a document with none throws
            // InvalidOperationException instead of returning a failure result.
            return document.TaxonomyReferences.GetAllTaxonomies().TryFirst()
                .FastMap<ITaxonomyIdentifier, ApplicationTaxonomy>(ti => _taxonomyService.LoadTaxonomies(new List<ITaxonomyIdentifier> { ti }, true).First())
                .OrValue(() => { throw new System.InvalidOperationException("Fixed format document should contain a taxonomy reference"); });
        }

        private static bool AreTablesCompatible(
            ITableLayoutDefinition tableDefinition,
            ITableReference tableReference,
            ITablesContainer document)
        {
            // Typed-row tables skip the shape comparison entirely and always pass.
            if (tableDefinition.IsTypedRows)
            {
                return true;
            }

            var cells = document.TableCells.GetCellsByTableId(tableReference.ReferenceId);

            // Only counts are compared, not code values. A definition with rows r010 and r020 and
            // columns c010, c020 and c030 gives 2 and 3. A document table with rows r010 and r030
            // and three columns also passes, but one with three distinct row codes fails.
            return GetCellsByRowCodeGroupCount(tableDefinition.DataCells) == GetCellsByRowCodeGroupCount(cells)
                && GetCellsByColumnCodeGroupCount(tableDefinition.DataCells) == GetCellsByColumnCodeGroupCount(cells);
        }

        /// <summary>
        /// These overloads apply the same grouping to document cells and to definition cells, which
        /// are different types.
        /// </summary>
        private static int GetCellsByRowCodeGroupCount(IEnumerable<ITableCellData> cells)
        {
            return cells.GroupBy(c => c.CellCodes.GetRowCodeDisplayValue()).Count();
        }

        private static int GetCellsByRowCodeGroupCount(IEnumerable<ITableDataCellItem> cells)
        {
            return cells.GroupBy(c => c.CellCodes.GetRowCodeDisplayValue()).Count();
        }

        private static int GetCellsByColumnCodeGroupCount(IEnumerable<ITableCellData> cells)
        {
            return cells.GroupBy(c => c.CellCodes.GetColumnCodeDisplayValue()).Count();
        }

        private static int GetCellsByColumnCodeGroupCount(IEnumerable<ITableDataCellItem> cells)
        {
            return cells.GroupBy(c => c.CellCodes.GetColumnCodeDisplayValue()).Count();
        }

        private static OpenDocumentValidationResult CreateFailResult()
        {
            return new OpenDocumentValidationResult(false, Resources.OpenFileCommandTaxonomyIncompatibilityErrorMessage);
        }
    }
}
