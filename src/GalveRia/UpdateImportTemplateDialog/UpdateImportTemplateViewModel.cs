/*
 * Builds the state of a dialog that updates an import template from an Excel connection. The
 * constructor snapshots the document's tables as selectable items and collects the current
 * document's Excel connections by finding the one provider whose connection type is "Excel".
 * Confirming needs at least one ticked table and a chosen connection that has a workbook and whose
 * file is not locked; otherwise an error is shown.
 */
using System.Linq;
using System.Collections.Generic;
using Common.Extensions;
using Common.Interaction;
using Data.Interfaces;
using Excel;
using GalveRia.ExportToExcelDialog;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Application.Contracts.MessageService;
using ConnectionProviderInfo = Data.ConnectionProviderInfo;

namespace GalveRia.UpdateImportTemplateDialog
{
	public sealed class UpdateImportTemplateViewModel : ConfirmationDialogViewModelBase
	{
		private readonly IFileLockService _fileLockService;
		private readonly IMessageService _messageService;
		/// <summary>
		/// Starts null, so confirming before a connection is picked always takes the error path in
		/// DoConfirm.
		/// </summary>
		private ExcelDataConnection _selectedConnection;

		public UpdateImportTemplateViewModel(
			ITablesDocumentEditor tablesDocumentEditor,
			ICurrentDocumentService currentDocumentService,
			IDataService dataService,
			IFileLockService fileLockService,
			IMessageService messageService)
		{
			// Both lists are built once here and exposed through get-only properties, so later
			// changes to the document are not reflected in the dialog.
			this.AvailableTables = GetAvailableTables(tablesDocumentEditor);
			this.Connections = GetExcelConnections(currentDocumentService, dataService);
			this._fileLockService = fileLockService;
			this._messageService = messageService;
		}

		public IReadOnlyCollection<TableItemViewModel> AvailableTables { get; }

		public IReadOnlyCollection<ExcelDataConnection> Connections { get; }

		public ExcelDataConnection SelectedConnection
		{
			get { return this._selectedConnection; }
			set { SetValue(ref this._selectedConnection, value, nameof(this.SelectedConnection)); }
		}

		/// <summary>
		/// Confirmation is blocked with an error unless the selected connection has a workbook and
		/// its file is not locked.
		/// </summary>
		protected override void DoConfirm()
		{
			// A null selection, a connection without a workbook, or a locked file all end here,
			// and the base confirmation is skipped.
			if (!IsConnectionEditable(this.SelectedConnection))
			{
				this._messageService.ShowError(Properties.Resources.UpdateImportTemplateNoExcelConnections);
				return;
			}

			base.DoConfirm();
		}

		/// <summary>
		/// At least one table must be ticked; with no tables the dialog can never confirm.
		/// </summary>
		protected override bool CanConfirm() => this.AvailableTables.Any(t => t.IsSelected);

		private static IReadOnlyCollection<TableItemViewModel> GetAvailableTables(ITablesDocumentEditor tablesDocumentEditor) =>
			tablesDocumentEditor.Tables.Select(t => new TableItemViewModel(t)).ToReadOnly();

		/// <summary>
		/// Returns an empty collection when the document has no Excel provider.
		/// </summary>
		private static IReadOnlyCollection<ExcelDataConnection> GetExcelConnections(
			ICurrentDocumentService currentDocumentService,
			IDataService dataService)
		{
			// Null means no provider reports the "Excel" connection type, which yields an empty
			// connection list rather than an error.
			var excelConnectionProviderInfo = TryGetExcelProviderInfo(currentDocumentService, dataService);
			if (excelConnectionProviderInfo == null)
				return new ExcelDataConnection[0];

			// The provider's TypeName selects which of the document's connections the data service
			// returns.
			return GetAvailableExcelConnections(currentDocumentService, dataService, excelConnectionProviderInfo.TypeName)
				.ToReadOnly();
		}

		/// <summary>
		/// SingleOrDefault throws if more than one provider reports the Excel connection type.
		/// </summary>
		private static ConnectionProviderInfo TryGetExcelProviderInfo(
			ICurrentDocumentService currentDocumentService,
			IDataService dataService) =>
			dataService.GetAvailableConnectionProviderInfos(currentDocumentService.CurrentDocument)
				.SingleOrDefault(pro => pro.ConnectionType == "Excel");

		/// <summary>
		/// Cast is deferred, so an item that is not an ExcelDataConnection throws
		/// InvalidCastException only when ToReadOnly enumerates the sequence.
		/// </summary>
		private static IEnumerable<ExcelDataConnection> GetAvailableExcelConnections(
			ICurrentDocumentService currentDocumentService,
			IDataService dataService,
			string excelConnectionProviderTypeName) =>
			dataService.GetAvailableConnections(currentDocumentService.CurrentDocument, excelConnectionProviderTypeName)
				.Cast<ExcelDataConnection>();

		/// <summary>
		/// The checks short-circuit left to right, so GetFileName and the lock query run only for a
		/// non-null connection that has a workbook.
		/// </summary>
		private bool IsConnectionEditable(ExcelDataConnection connection) =>
			connection != null && connection.ExcelWorkbook != null && !this._fileLockService.IsFileLocked(connection.GetFileName());
	}
}
