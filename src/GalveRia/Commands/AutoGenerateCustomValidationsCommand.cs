/*
 * Supplies the validation-rule parts of an auto-generate custom rule command: an error message
 * resource, a check on how many monetary data objects are selected, and the dialog to open. Most
 * constructor arguments go straight to AutoGenerateCustomRuleCommandBase; the Unity container is
 * kept only to resolve the dialog.
 */
using GalveRia.Commands.Contracts;
using Unity;

using Prism.Logging;

using GalveRia.AutoGenerateValidationsDialog;
using Common.Extensions;
using Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using Services.Interfaces;

namespace GalveRia.Commands
{
	internal sealed class AutoGenerateCustomValidationsCommand : AutoGenerateCustomRuleCommandBase, IAutoGenerateCustomValidationsCommand
	{
		#region Fields

		private readonly IUnityContainer _container;

		#endregion Fields

		#region Constructor

		public AutoGenerateCustomValidationsCommand(IUnityContainer container, ILicensingService licenseService, IMessageService messageService, IValidationService validationService, ICurrentDocumentService currentDocumentService, INewCurrentDocumentEditorService currentDocumentEditorService, ILoggerFacade logger)
			: base(licenseService, messageService, validationService, currentDocumentService, currentDocumentEditorService, logger)
		{
			this._container = container;
		}

		#endregion Constructor

		#region Protected Properties

		protected override string ErrorMessage
		{
			get
			{
				return GalveRia.Properties.Resources.AutoGenerateValidationsCommandSelectionHasNoMonetaryDataObjectsMessage;
			}
		}

		#endregion Protected Properties

		#region Protected Methods

		protected override bool DoesSelectionContainEnoughMonetaryDataObjects()
		{
			// At least two selected monetary data objects are needed; a selection with zero or one
			// fails this check.
			return this.SelectedMonetaryDataObjects.Count >= 2;
		}

		protected override void ShowDialog()
		{
			Logger.Info("Show 'Auto-generate custom validation rule' Dialog");
			// Resolved through the container so the dialog gets its dependencies injected.
			var dlg = this._container.Resolve<AutoGenerateValidationsDialog.AutoGenerateValidationsDialog>();
			// The main window owns the dialog, and its view model receives the selected objects
			// and the multi-paragraph flag before the modal ShowDialog call.
			dlg.Owner = System.Windows.Application.Current.MainWindow;
			dlg.AutoGenerateValidationsViewModel.Initialize(SelectedMonetaryDataObjects, DoesSelectionSpanMultipleParagraphs);
			dlg.ShowDialog();
		}

		#endregion Protected Methods
	}
}
