/*
 * Overrides the valid-cell and invalid-cell handlers of TableCellProcessorBase. The only effect is
 * the cell's IsDataPoint flag: true for a dimensionally valid cell, false for an invalid one.
 */
using Data;
using Data.Interfaces;
using EnsureThat;
using Tagging.TableDefinitionTagging.DimensionalValidators;
using TaxonomyData;
using Prism.Logging;
using Services.Contracts;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
   internal sealed class TableCellValidationProcessor : TableCellProcessorBase, ITableCellValidationProcessor
   {
      public TableCellValidationProcessor(ILoggerFacade logger, ApplicationTaxonomy taxonomy, DimensionalKeyIndex validDimensionalKeys, IDimensionalValidatorFactory dimensionalValidatorFactory, ITaxonomyHypercubesService taxonomyHypercubesService)
         : base(logger, taxonomy, validDimensionalKeys, dimensionalValidatorFactory, taxonomyHypercubesService)
      {
      }

      /// <summary>
      /// The flag is set in both directions, so a cell processed again shows its latest result
      /// rather than an earlier one.
      /// </summary>
      protected override void ProcessDimensionallyValidCell(TaxonomyNode taxonomyNode, ITableCellData dataCell)
      {
         dataCell.IsDataPoint = true;
      }

      protected override void ProcessDimensionallyInvalidCell(ITableCellData dataCell)
      {
         dataCell.IsDataPoint = false;
      }
   }
}
