/*
 * Opens the taxonomy selector dialog for the current document and, when the user confirms a choice
 * other than DoNothing, hands that choice to the taxonomy migration handler. The constructor
 * registers DoShowTaxonomySelectorDialogView and CanShowTaxonomySelectorDialogView with the
 * AsyncRelayCommand base. The dialog is driven through a Prism InteractionRequest fetched by name.
 * A fresh view model from the factory goes out as the confirmation Content, together with the
 * licensed taxonomy items. The same object comes back in the callback, where the user's selection
 * is read from it.
 */
namespace GalveRia.Commands
{
	using System;
	using Common.Commands;
	using Contracts;
	using Common.Extensions;
	using Common.Interaction;
	using Data;
	using EnsureThat;
	using JetBrains.Annotations;
	using Prism.Interactivity.InteractionRequest;
	using Prism.Logging;
	using Services.Application.Contracts;
	using Services.Application.Contracts.MessageService;
	using Services.Contracts.CurrentDocument;
	using Services.Contracts.TaxonomyLicensing;
	using Services.Contracts.TaxonomyMigration;
	using TaxonomySelector;

	internal sealed class OpenTaxonomySelectorCommand : AsyncRelayCommand,
														IOpenTaxonomySelectorCommand
	{
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ITaxonomyMigrationCommandHandler _taxonomyMigrationCommandHandler;
		private readonly ITaxonomyLicensingService _taxonomyLicensingService;
		private readonly Func<TaxonomySelectorViewModel> _taxonomySelectorViewModelFactory;
		private readonly IInteractionDialogService _interactionDialogService;
		private readonly IMessageService _messageService;
		private readonly ILoggerFacade _logger;

		public OpenTaxonomySelectorCommand([NotNull] ICurrentDocumentService currentDocumentService,
										   [NotNull] ITaxonomyMigrationCommandHandler taxonomyMigrationCommandHandler,
										   [NotNull] ITaxonomyLicensingService taxonomyLicensingService,
										   [NotNull] Func<TaxonomySelectorViewModel> taxonomySelectorViewModelFactory,
										   [NotNull] IInteractionDialogService interactionDialogService,
										   [NotNull] IMessageService messageService,
										   [NotNull] ILoggerFacade logger)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(taxonomyMigrationCommandHandler, nameof(taxonomyMigrationCommandHandler)).IsNotNull();
			Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();
			Ensure.That(taxonomySelectorViewModelFactory, nameof(taxonomySelectorViewModelFactory)).IsNotNull();
			Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();

			_currentDocumentService = currentDocumentService;
			_taxonomyMigrationCommandHandler = taxonomyMigrationCommandHandler;
			_taxonomyLicensingService = taxonomyLicensingService;
			_taxonomySelectorViewModelFactory = taxonomySelectorViewModelFactory;
			_interactionDialogService = interactionDialogService;
			_messageService = messageService;
			_logger = logger;

			// Hands the show and can-show methods to the base class; both read the fields assigned
			// above, so this call has to come after them.
			InitializeDelegates(DoShowTaxonomySelectorDialogView, CanShowTaxonomySelectorDialogView);
		}

		private void DoShowTaxonomySelectorDialogView()
		{
			_logger.Info("Show 'Select Taxonomy' Dialog");

			var request = GetTaxonomySelectorDialogRequest();
			var confirmationWithParams = CreateConfirmationWithParams();

			// Raise passes this same confirmation object back to the callback, which is why
			// Content can be cast back to the view model made by the factory. Cancelling or
			// choosing DoNothing leaves the document untouched.
			request.Raise(confirmationWithParams, confirmation =>
			{
				if (!confirmation.Confirmed)
				{
					return;
				}

				var viewModel = (TaxonomySelectorViewModel)confirmation.Content;
				if (viewModel.TaxonomyUpdateRequestType == TaxonomyUpdateRequestType.DoNothing)
				{
					return;
				}

				UpdateDocumentTaxonomyReferencesSafely(viewModel);
			});
		}

		private InteractionRequest<Confirmation> GetTaxonomySelectorDialogRequest()
		{
			// The name has to match the key under which the dialog's interaction request is
			// registered with the dialog service.
			return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("TaxonomySelectorDialog");
		}

		private ConfirmationWithParams CreateConfirmationWithParams()
		{
			var parameters = new TaxonomySelectorDialogViewInteractionParams(GetTaxonomySelectorItems());
			return new ConfirmationWithParams()
			{
				Title = GalveRia.Properties.Resources.TaxonomySelectorDialogCaption,
				Content = _taxonomySelectorViewModelFactory(),
				InteractionParams = parameters
			};
		}

		private System.Collections.Generic.IEnumerable<TaxonomySelectorItem> GetTaxonomySelectorItems()
		{
			return _taxonomyLicensingService.InitializeAllTaxonomies(false).Children;
		}

		/// <summary>
		/// Runs as async void from the dialog callback, so nothing awaits it, and an exception
		/// would otherwise be rethrown on the synchronization context; the catch turns a failed
		/// migration into an error message and a log entry. ConfigureAwait(true) resumes on the
		/// captured context, so the catch runs there. Two of the IDs come from the selected item's
		/// ancestors, its grandparent and great-grandparent. The item must therefore sit at least
		/// three levels deep; a missing level throws and lands in the catch.
		/// </summary>
		private async void UpdateDocumentTaxonomyReferencesSafely(TaxonomySelectorViewModel viewModel)
		{
			try
			{
				await _taxonomyMigrationCommandHandler.ExecuteAsync(new TaxonomyMigrationCommand(
																		viewModel.TaxonomyUpdateRequestType,
																		viewModel.SelectedTaxonomySelectorItem.GetTaxonomyIdentifier(),
																		viewModel.SelectedTaxonomySelectorItem.Parent.Parent.Parent.UniqueId,
																		viewModel.SelectedTaxonomySelectorItem.Parent.Parent.UniqueId,
																		true)).ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				_messageService.ShowError(GalveRia.Properties.Resources.OpenTaxonomySelectorCommandMigrateToSelectedTaxonomyErrorMessage);
				_logger.Error($"An error occurred when migrating the document to the selected taxonomy: {ex}");
			}
		}

		/// <summary>
		/// A null CurrentDocument makes the first test null == false, which is false, so the
		/// &amp;&amp; stops before the third line reads TemplateReferencePath without a null check.
		/// The dialog is offered only for non-DPM documents that require XBRL output and have a
		/// null or empty template reference path.
		/// </summary>
		private bool CanShowTaxonomySelectorDialogView()
		{
			return _currentDocumentService.CurrentDocument?.IsDPMDocument == false &&
					_currentDocumentService.CurrentDocument?.AuthorSettings.IsXbrlOutputRequired == true &&
					string.IsNullOrEmpty(_currentDocumentService.CurrentDocument.TemplateReferencePath);
		}
	}
}
