/*
 * Immutable record pairing a cell reference with a validation message, both set once in the
 * constructor.
 */
namespace Data
{
	public class TablesImportRowValidationData
	{
		public TablesImportRowValidationData(
			string cellReference,
			string validationMessage)
		{
			this.CellReference = cellReference;
			this.ValidationMessage = validationMessage;
		}

		public string CellReference { get; }

		public string ValidationMessage { get; }
	}
}
