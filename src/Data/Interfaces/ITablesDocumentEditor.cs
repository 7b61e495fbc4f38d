/*
 * Exposes a document's tables as an observable collection with a settable selection, lookups by
 * code or id, and an anchor currency check.
 */
namespace Data.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface ITablesDocumentEditor
	{
		ObservableCollection<ITableEditor> Tables { get; }
		ITableEditor SelectedTable { get; set; }

		/// <summary>
		/// Returns a sequence because a code can match several tables.
		/// </summary>
		IEnumerable<ITableEditor> GetTablesByCode(string tableCode);
		ITableEditor GetTableById(string tableId);

        bool CanTagCurrencyBeChanged(string anchorId);
	}
}
