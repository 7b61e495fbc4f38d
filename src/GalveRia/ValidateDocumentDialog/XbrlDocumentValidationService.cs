/*
 * Runs the pre-export or review flow for a document. It shows the validate dialog for the given
 * mode and, when the user asks for it, refreshes document validation. In export modes with errors
 * it asks whether to continue. Every exit is expressed as an XbrlDocumentValidationResult, and
 * only the last path sets its fourth argument to true. The early exits carry progressively more of
 * the dialog's choices: none on cancel, the zip and hash flags on a failed validation, and the
 * authority and envelope as well when the user declines to continue.
 */
using System;
using System.Threading.Tasks;
using Common;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Data;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Properties;
using GalveRia.ValidationView;
using Services.Application.Contracts;
using SuccincT.Options;
using Validation.Contracts;
using Validation.Contracts.Models;
using Common.Interaction;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed class XbrlDocumentValidationService : IXbrlDocumentValidationService
    {
        private readonly Func<ValidateDocumentDialogMode, ValidateDocumentDialogViewModel> _validateDocumentDialogViewModelFactory;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly ValidationViewModel _validationViewModel;
        private readonly IValidationMessageService _validationMessageService;

        public XbrlDocumentValidationService(
            Func<ValidateDocumentDialogMode, ValidateDocumentDialogViewModel> validateDocumentDialogViewModelFactory,
            IInteractionDialogService interactionDialogService,
            ValidationViewModel validationViewModel,
            IValidationMessageService validationMessageService)
        {
            Ensure.That(validateDocumentDialogViewModelFactory, nameof(validateDocumentDialogViewModelFactory)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            Ensure.That(validationViewModel, nameof(validationViewModel)).IsNotNull();
            Ensure.That(validationMessageService, nameof(validationMessageService)).IsNotNull();

            _validateDocumentDialogViewModelFactory = validateDocumentDialogViewModelFactory;
            _interactionDialogService = interactionDialogService;
            _validationViewModel = validationViewModel;
            _validationMessageService = validationMessageService;
        }

        public async Task<XbrlDocumentValidationResult> ValidateDocumentAsync(IRatDocument document, ValidateDocumentDialogMode validateDocumentDialogMode)
        {
            var viewModel = RaiseValidateDocumentInteractionRequest(document, validateDocumentDialogMode);
            // A null view model means the dialog was cancelled.
            if (viewModel is null)
            {
                // Cancelled: nothing from the dialog is carried into the result.
                return new XbrlDocumentValidationResult(false, null, null, false, false, false, false, false, false, null);
            }

            if (viewModel.IsValidationRequired)
            {
                // Validation runs only when the user kept IsValidationRequired set in the dialog.
                await _validationViewModel.RefreshValidationsAsync(true);
                if (_validationViewModel.IsDocumentSuccessfullyValidated)
                {
                    // On success, focus is moved to the validation view.
                    DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Validation));
                }
                else
                {
                    // Validation did not succeed, so the flow stops, keeping only the zip and hash
                    // choices.
                    return new XbrlDocumentValidationResult(
                        viewModel.ShouldCompressToZip,
                        null,
                        null,
                        false,
                        false,
                        false,
                        false,
                        false,
                        viewModel.ShouldCalculateHashes,
                        null);
                }
            }

            // The container wraps the view model's current results even when validation was
            // skipped. In that case they only affect the fifth argument of the final result.
            var container = new ValidationResultContainer(_validationViewModel.ValidationResults);
            // Only export modes with validation enabled ask the user. ReviewReport continues even
            // when there are errors.
            if (viewModel.IsInExportMode && viewModel.IsValidationRequired && container.HasErrors)
            {
                if (!ShouldContinueWithValidationErrors(container, validateDocumentDialogMode))
                {
                    // The user declined to continue, so the authority and envelope are returned
                    // but the fourth argument stays false.
                    return new XbrlDocumentValidationResult(
                        viewModel.ShouldCompressToZip,
                        viewModel.AuthoritySelection.SelectedAuthority,
                        CreateXmlEnvelope(viewModel),
                        false,
                        false,
                        false,
                        false,
                        false,
                        viewModel.ShouldCalculateHashes,
                        null);
                }
            }

            // Proceed. The fifth argument is true only when the container has no errors, and the
            // file-name parameters are passed along as well.
            return new XbrlDocumentValidationResult(
                viewModel.ShouldCompressToZip,
                viewModel.AuthoritySelection.SelectedAuthority,
                CreateXmlEnvelope(viewModel),
                true,
                !container.HasErrors,
                viewModel.IsXbrlElementNamesSelected,
                viewModel.ShouldUsePagedExport,
                viewModel.ShouldUseCurrentScreenResolution,
                viewModel.ShouldCalculateHashes,
                viewModel.GetParameterValuesByName());
        }

        private ValidateDocumentDialogViewModel RaiseValidateDocumentInteractionRequest(IRatDocument document, ValidateDocumentDialogMode validateDocumentDialogMode)
        {
            ValidateDocumentDialogViewModel viewModel = null;
            // The captured viewModel is set only if the callback runs with Confirmed before Raise
            // returns. Otherwise this method returns null.
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(nameof(ValidateDocumentDialog)).Raise(
                new ConfirmationWithParams
                {
                    Title = GetDialogTitle(validateDocumentDialogMode),
                    Content = _validateDocumentDialogViewModelFactory(validateDocumentDialogMode),
                    InteractionParams = new ValidateDocumentDialogInteractionParams(document),
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        viewModel = (ValidateDocumentDialogViewModel)confirmation.Content;
                    }
                });

            return viewModel;
        }

        private static string GetDialogTitle(ValidateDocumentDialogMode dialogMode) =>
            dialogMode switch
            {
                ValidateDocumentDialogMode.Xbrl => Resources.ValidateDocumentDialogGenerateXBRLTitle,
                ValidateDocumentDialogMode.InlineXbrl => Resources.ValidateDocumentDialogGenerateInlineXBRLTitle,
                ValidateDocumentDialogMode.ReviewReport => Resources.ValidateDocumentDialogGenerateReviewReportWindowTitle,
                _ => throw new ArgumentOutOfRangeException(nameof(dialogMode), dialogMode, null),
            };

        private bool ShouldContinueWithValidationErrors(ValidationResultContainer container, ValidateDocumentDialogMode dialogMode) =>
            _validationMessageService.ShouldContinueWithValidationErrors(container, GetDocumentType(dialogMode));

        private static string GetDocumentType(ValidateDocumentDialogMode dialogMode) =>
            dialogMode == ValidateDocumentDialogMode.Xbrl ? Resources.XbrlDocumentValidationServiceXbrlDocument : Resources.XbrlDocumentValidationServiceInlineXbrlDocument;

        private static Option<XmlEnvelope> CreateXmlEnvelope(ValidateDocumentDialogViewModel viewModel)
        {
            // The result is an empty option when the authority selection yields no envelope.
            // Otherwise the envelope is converted to its model.
            return viewModel.AuthoritySelection.TryGetXmlEnvelope().FastMap(xe => xe.ToModel());
        }
    }
}
