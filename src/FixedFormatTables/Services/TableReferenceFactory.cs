/*
 * Builds ITableReference objects that describe a table layout within a taxonomy. A reference is
 * either one plain two-axis table or one named combination of Z-axis constraints. Both paths fill
 * a new TableReference field by field, then call WithCellCodes, and callers get back that call's
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;

namespace FixedFormatTables.Services
{
    internal sealed class TableReferenceFactory : ITableReferenceFactory
    {

        /// <summary>
        /// A plain table has no constraints, no cell codes, an empty short name and
        /// IsMultiDimensional set to false. Both typed flags here come from IsTypedRows.
        /// </summary>
        public ITableReference CreateXYTable(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy)
        {
            Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            var tableReference = new TableReference();
            tableReference.Name = tableDefinition.TableName;
            tableReference.ShortName = string.Empty;
            tableReference.DefinitionId = tableDefinition.DefinitionId;
            tableReference.TaxonomyId = taxonomy.UniqueId;
            tableReference.AllConstraints = Enumerable.Empty<TableAxisConstraint>();
            tableReference.IsMultiDimensional = false;
            tableReference.IsTypedDimensionDriven = tableDefinition.IsTypedRows;
            tableReference.IsTypedSheet = tableDefinition.IsTypedRows;
            tableReference.TableCode = tableDefinition.TableCode;
            return tableReference.WithCellCodes(Enumerable.Empty<CellCode>());
        }

        /// <summary>
        /// Unpacks the combination into the general overload. A null combination fails with
        /// NullReferenceException on property access before any Ensure check runs.
        /// </summary>
        public ITableReference CreateZDimensionalTable(ITableLayoutDefinition tableDefinition, TableZDimensionsCombination dimensionsCombination, ApplicationTaxonomy taxonomy)
        {
            return CreateZDimensionalTable(taxonomy, tableDefinition, dimensionsCombination.CombinationName, dimensionsCombination.Constraints, dimensionsCombination.CellCodes);
        }

        /// <summary>
        /// The combination name must not be blank because it becomes ShortName and is also part of
        /// Name. For example, table name "T1" with combination "A" gives Name "T1 (A)" and
        /// ShortName "A".
        /// </summary>
        public ITableReference CreateZDimensionalTable(ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableDefinition, string constraintsCombinationName, IEnumerable<TableAxisConstraintBase> constraints, IEnumerable<CellCode> cellCodes)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
            Ensure.That(constraintsCombinationName, nameof(constraintsCombinationName)).IsNotNullOrWhiteSpace();
            Ensure.That(constraints, nameof(constraints)).IsNotNull();
            Ensure.That(cellCodes, nameof(cellCodes)).IsNotNull();
            var tableReference = new TableReference();
            tableReference.Name = $"{tableDefinition.TableName} ({constraintsCombinationName})";
            tableReference.ShortName = constraintsCombinationName;
            tableReference.DefinitionId = tableDefinition.DefinitionId;
            tableReference.TaxonomyId = taxonomy.UniqueId;
            // Unlike the plain table, this reference carries the supplied constraints and cell
            // codes and is marked multi-dimensional.
            tableReference.AllConstraints = constraints.Clone();
            tableReference.IsMultiDimensional = true;
            tableReference.IsTypedDimensionDriven = tableDefinition.IsTypedRows;
            tableReference.IsTypedSheet = tableDefinition.IsTypedSheet;
            tableReference.TableCode = tableDefinition.TableCode;
            return tableReference.WithCellCodes(cellCodes.Clone());
        }
    }
}
