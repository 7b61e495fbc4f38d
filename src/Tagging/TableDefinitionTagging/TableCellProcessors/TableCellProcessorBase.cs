/*
 * Holds the steps shared by processors that handle one table cell per call. ProcessCell stores the
 * table reference and layout, then finds the taxonomy node named by the cell's concept constraint.
 * It builds a dimensional validator from the table's and the cell's constraints and validates the
 * node. The cell then goes to ProcessDimensionallyValidCell or ProcessDimensionallyInvalidCell,
 * which subclasses supply. TableDefinition, TableReference and DimensionalValidator are
 * overwritten on every call and read by subclasses, so they describe the most recent cell.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using EnsureThat;
using Prism.Logging;
using Services.Contracts;
using Tagging.Contracts;
using Tagging.TableDefinitionTagging.DimensionalValidators;
using TaxonomyData;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	internal abstract class TableCellProcessorBase : ITableCellTaggingProcessor
    {
        private readonly ApplicationTaxonomy _taxonomy;
        private readonly IDimensionalValidatorFactory _dimensionalValidatorFactory;
        private readonly DimensionalKeyIndex _validDimensionalKeys;
        private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;

        protected ILoggerFacade Logger { get; private set; }
        
        protected ITableLayoutDefinition TableDefinition { get; private set; }
        protected ITableReference TableReference { get; private set; }

        protected IDimensionalValidator DimensionalValidator { get; private set; }
        
        protected TableCellProcessorBase(
            ILoggerFacade logger, 
            ApplicationTaxonomy taxonomy,
            DimensionalKeyIndex validDimensionalKeys,
            IDimensionalValidatorFactory dimensionalValidatorFactory,
            ITaxonomyHypercubesService taxonomyHypercubesService)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            Ensure.That(validDimensionalKeys, nameof(validDimensionalKeys)).IsNotNull();
            Ensure.That(dimensionalValidatorFactory, nameof(dimensionalValidatorFactory)).IsNotNull();
            Ensure.That(taxonomyHypercubesService, nameof(taxonomyHypercubesService)).IsNotNull();

            Logger = logger;
            _taxonomy = taxonomy;
            _dimensionalValidatorFactory = dimensionalValidatorFactory;
            _taxonomyHypercubesService = taxonomyHypercubesService;
            _validDimensionalKeys = validDimensionalKeys;
        }

        /// <summary>
        /// Measures from the row offset, so the first data row of the table counts, not the first
        /// sheet row. It needs TableDefinition, which ProcessCell sets.
        /// </summary>
        protected bool IsFirstRowCell(ITableCellData cell)
        {
            return (cell.Y - TableDefinition.RowOffset) == 0;
        }

        /// <summary>
        /// Gives 1-based coordinates relative to the table. For example, a cell at X=5, Y=12 with
        /// column offset 3 and row offset 10 is described as "X:3 Y:3" after the table code.
        /// </summary>
        protected string GetTableCellDescription(ITableCellData cellData)
        {
            return TableDefinition.TableCode + " " + string.Format(
                       "X:{0} Y:{1}",
                       cellData.X - TableDefinition.ColumnOffset + 1,
                       cellData.Y - TableDefinition.RowOffset + 1);
        }

        /// <summary>
        /// Callers set these flags before ProcessCell. Forcing dimensional validation overrides the
        /// choice of validator based on the table type.
        /// </summary>
        public bool ShouldInitialiseDataPoints { get; set; }
        public bool ShouldForceDimensionalValidation { get; set; }
        
        public void ProcessCell(ITableCellData cellData, ITableReference tableReference, ITableLayoutDefinition tableDefinition, ValidationMode mode, bool shouldAddDefaultMembers)
        {
            // Must be assigned first, because the concept lookup and the validator creation below
            // read these properties.
            TableReference = tableReference;
            TableDefinition = tableDefinition;
            
            var taxonomyNode = GetTaxonomyNodeForCell(cellData);

            // A cell with no concept constraint, or whose concept finds no node, goes straight to
            // the invalid path. No validator is built for it, so DimensionalValidator still holds
            // the previous cell's validator.
            if (taxonomyNode != null &&
                ValidateCellDimensionally(cellData, taxonomyNode, mode, shouldAddDefaultMembers))
            {
                ProcessDimensionallyValidCell(taxonomyNode, cellData);
            }
            else
            {
                ProcessDimensionallyInvalidCell(cellData);
            }
        }

        private TaxonomyNode GetTaxonomyNodeForCell(ITableCellData dataCell)
        {
            var conceptConstraint = GetConceptConstraint(dataCell);
            
            return conceptConstraint == null 
                ? null 
                : _taxonomy.TryGetFirstTaxonomyNodeByElementName(conceptConstraint.Value);
        }
        
        protected abstract void ProcessDimensionallyValidCell(TaxonomyNode taxonomyNode, ITableCellData dataCell);

        private bool ValidateCellDimensionally(ITableCellData dataCell, TaxonomyNode taxonomyNode, ValidationMode mode, bool shouldAddDefaultMembers)
        {
            CreateDimensionalValidator(dataCell, shouldAddDefaultMembers);
            return DimensionalValidator.Validate(taxonomyNode, TableDefinition.HypercubeRole, mode);
        }

        /// <summary>
        /// Forced validation uses the full validator. Typed-row tables get the variable-row
        /// validator, which also receives the valid keys and whether this is the first row. Every
        /// other table gets the common context validator.
        /// </summary>
        private void CreateDimensionalValidator(ITableCellData cellData, bool shouldAddDefaultMembers)
        {
            var allSelectedDimensions = GetSelectedDimensionMembersFromCell(cellData, shouldAddDefaultMembers);

            DimensionalValidator = ShouldForceDimensionalValidation
                                       ? _dimensionalValidatorFactory.CreateFullDimensionalValidator(_taxonomy, allSelectedDimensions)
                                       : TableDefinition.IsTypedRows
                                             ? _dimensionalValidatorFactory.CreateVariableRowTableDimensionalValidator(_taxonomy, allSelectedDimensions, _validDimensionalKeys, IsFirstRowCell(cellData))
                                             : _dimensionalValidatorFactory.CreateCommonContextValidator(_taxonomy, allSelectedDimensions);
        }

        private TableAxisConstraint GetConceptConstraint(ITableCellData cellData)
        {
            // Union lists the cell's constraints before the table's, so a concept set on the cell
            // wins over one set on the table.
            return GetCellConstraints(cellData).FirstOrDefault(c => c.Type == "concept");
        }

        private IEnumerable<TableAxisConstraint> GetCellConstraints(ITableCellData cellData)
        {
            return cellData.Constraints.Union(TableReference.Constraints);
        }

        /// <summary>
        /// Merges the table's AllConstraints with the cell's ConstraintsIncludingComplex, dropping
        /// duplicates. The hypercubes service turns them into dimension member references for the
        /// table's hypercube role.
        /// </summary>
        private IEnumerable<BaseDomainMemberReference> GetSelectedDimensionMembersFromCell(ITableCellData cellData, bool shouldAddDefaultMembers)
        {
            return _taxonomyHypercubesService.GetSelectedDimensionReferences(
                TableReference.AllConstraints.Union(
                    cellData.ConstraintsIncludingComplex), 
                    TableDefinition.HypercubeRole, 
                    _taxonomy,
                    shouldAddDefaultMembers);
        }
        
        protected abstract void ProcessDimensionallyInvalidCell(ITableCellData dataCell);
    }
}
