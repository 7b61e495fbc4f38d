/*
 * Backs the save-before-closing dialog. Each of its three commands sets CloseFilePromptResult
 * before letting the base class confirm or cancel the dialog, and CloseFileService reads that
 * result after the dialog's callback fires. The result defaults to Cancel, so a dialog that ends
 * without any of these commands counts as a cancel.
 */
#region

using DocumentManagement.Properties;
using EnsureThat;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using Common.Interaction;
using Services.Contracts;
using Services.Contracts.CurrentDocument;

#endregion

namespace DocumentManagement.CloseFile.ViewModels
{

	internal sealed class CloseFilePromptViewModel :
		ConfirmationDialogViewModelBase
	{
		public CloseFilePromptViewModel(
			ICurrentDocumentService currentDocumentService, ISuggestedFileNameService suggestedFileNameService)
		{
			Ensure.That(currentDocumentService).IsNotNull();
			Ensure.That(suggestedFileNameService).IsNotNull();
			_currentDocumentService = currentDocumentService;
			_suggestedFileNameService = suggestedFileNameService;
			DontSaveDocumentCommand =
				new RelayCommand(DoDontSaveDocument);
		}


		public ICommand DontSaveDocumentCommand { get; }


		public CloseFilePromptResult CloseFilePromptResult { get; private set; } =
			CloseFilePromptResult.Cancel;


		
		/// <summary>
		/// Don't Save ends the dialog as a confirmation through base.DoConfirm. It calls the base
		/// method directly because the overridden DoConfirm would overwrite DontSave with Save.
		/// </summary>
		private void DoDontSaveDocument()
		{
			CloseFilePromptResult = CloseFilePromptResult.DontSave;
			base.DoConfirm();
		}

		protected override void DoConfirm()
		{
			CloseFilePromptResult = CloseFilePromptResult.Save;
			base.DoConfirm();
		}


		protected override void DoCancel()
		{
			CloseFilePromptResult = CloseFilePromptResult.Cancel;
			base.DoCancel();
		}


		/// <summary>
		/// The text is recomputed on every read. It formats the resource string with the current
		/// document's file path, or a default file name supplied by the suggested-name service.
		/// </summary>
		public string DisplayClosePromptText => string.Format(Resources
			                                             .CloseFilePromptViewModelDisplayClosePromptText,
		                                             _suggestedFileNameService.GetFilePathOrDefaultFileName(_currentDocumentService.CurrentDocument));


		#region Fields

		private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISuggestedFileNameService _suggestedFileNameService;

        #endregion
    }

}
