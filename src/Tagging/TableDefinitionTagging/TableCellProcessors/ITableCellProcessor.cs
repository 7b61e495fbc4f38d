using Data;
using Data.Interfaces;
using Tagging.Contracts;

namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	/// <summary>
	/// Processes a single table cell, either tagging it or validating it, depending on which
	/// factory method created it.
	/// </summary>
	internal interface ITableCellProcessor
	{
		/// <summary>
		/// States whether or not the cell process mechanism should be allowed to automatically initialise/create data point and its contents (i.e. domain members)
		/// </summary>
		bool ShouldInitialiseDataPoints { get; set; }

		/// <summary>
		/// States whether or not the cell process mechanism is forced to evaluate dimensional structure and validity of the data cell.
		/// </summary>
		bool ShouldForceDimensionalValidation { get; set; }

		/// <summary>
		/// Handles one table data cell against its table definition and reference; the two flags
		/// above are set on the processor before calling, not passed here.
		/// </summary>
		void ProcessCell(ITableCellData dataCell, ITableReference tableReference, ITableLayoutDefinition tableDefinition, ValidationMode mode, bool shouldAddDefaultMembers);
	}
}
