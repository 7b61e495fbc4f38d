/*
 * Sealed subtype of the row validation record that adds no members, so it differs only by type.
 */
namespace Data
{
	public sealed class TablesImportRowSqlDimensionValidationData : TablesImportRowValidationData
	{
		public TablesImportRowSqlDimensionValidationData(
			string cellReference,
			string validationMessage)
			: base(cellReference, validationMessage)
		{
		}
	}
}
