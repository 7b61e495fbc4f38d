using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace FixedFormatTables.Services
{
    /// <summary>
    /// Factory for ITableReference objects.
    /// </summary>
    public interface ITableReferenceFactory
    {
        /// <summary>
        /// Create an XYTable from a tableLayoutDefinition.
        /// </summary>
        /// <param name="tableDefinition">The taxonomy table layout definition to base the table on.</param>
        /// <param name="taxonomy">The taxonomy.</param>
        /// <returns>The created table.</returns>
        ITableReference CreateXYTable(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy);

        /// <summary>
        /// Create a Z dimensional table from a tableLayoutDefinition.
        /// </summary>
        /// <param name="tableDefinition">The taxonomy table layout definition to base the table on.</param>
        /// <param name="dimensionsCombination">The Z dimension combination to use.</param>
        /// <param name="taxonomy">The taxonomy.</param>
        ITableReference CreateZDimensionalTable(ITableLayoutDefinition tableDefinition,
            TableZDimensionsCombination dimensionsCombination, ApplicationTaxonomy taxonomy);

        /// <summary>
        /// Create an zdimensional based table reference.
        /// This method allows for modification of the base constraints.
        /// </summary>
        /// <param name="taxonomy">The taxonomy to use as a basis for the ITableReference.</param>
        /// <param name="tableDefinition">The table definition to create.</param>
        /// <param name="constraintsCombinationName">The constraint combination name to identify the created table.</param>
        /// <param name="constraints">The constraints to use when creating the z dimensional table.</param>
        /// <param name="cellCodes">The cell codes to use for each specificed constraint.</param>
        /// <returns>The Z dimensional table created.</returns>
        ITableReference CreateZDimensionalTable(ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableDefinition, 
            string constraintsCombinationName, 
            IEnumerable<TableAxisConstraintBase> constraints, 
            IEnumerable<CellCode> cellCodes);
    }
}
