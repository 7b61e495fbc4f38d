/*
 * Runs the roll-forward workflow on the open document: after a full-licence check it clears any
 * content selection, accepts all revisions, and then opens the roll-forward confirmation dialog.
 * All collaborators come in through the constructor and are null-checked there. The command can
 * execute only while a document is open and the main window is not closing.
 */
using GalveRia.Commands.Contracts;
using EnsureThat;
using Prism.Logging;
using GalveRia.Commands.Revision;
using Common.ViewModelInfrastructure;
using DocumentManagement.Contracts.Events;
using GalveRia.RollForward;
using Services.Application.Contracts;
using Services.Interfaces;
using System;

namespace GalveRia.Commands
{
    using Common.Events;
    using Common.Extensions;
    using Common.Interaction;
    using Data;

    internal class RollForwardCommand : Command
    {
        private readonly ApplicationMenuViewModel _avm;

        private readonly ILicensingService _licenseService;

        private readonly IAcceptAllRevisionsCommand _acceptAllRevisionsCommand;

        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Invoked each time the dialog is shown to obtain the view model that the dialog displays.
        /// </summary>
        private readonly Func<RollForwardViewModel> _rollForwardViewModelFactory;
        private readonly ILoggerFacade _logger;

        public RollForwardCommand(ApplicationMenuViewModel avm, ILicensingService licenseService, IAcceptAllRevisionsCommand acceptAllRevisionsCommand, IInteractionDialogService interactionDialogService, Func<RollForwardViewModel> rollForwardViewModelFactory, ILoggerFacade logger)
        {
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(acceptAllRevisionsCommand, "acceptAllRevisionsCommand").IsNotNull();
            Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
            Ensure.That(rollForwardViewModelFactory, "rollForwardViewModelFactory").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();


            _avm = avm;
            _licenseService = licenseService;
            _acceptAllRevisionsCommand = acceptAllRevisionsCommand;
            _interactionDialogService = interactionDialogService;
            _rollForwardViewModelFactory = rollForwardViewModelFactory;
            _logger = logger;
        }

        public override bool CanExecute(object parameter)
        {
            return !_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null;
        }

        public override void Execute(object parameter)
        {
            _logger.Info("Run roll forward.");
            // A failed check returns before the selection or the revisions are touched.
            if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
            {
                return;
            }

            // Order matters: the selection is cleared and the accept-all command has already run
            // by the time the dialog opens.
            CleanAnySelection();

            _acceptAllRevisionsCommand.Execute(null);
            ShowRollForwardDialog();
        }

        private static void CleanAnySelection()
        {
            // Cleanup is requested through a domain event rather than a direct call, so whichever
            // handlers subscribe to ContentSelectionCleanupRequestedEvent do the clearing.
            DomainEvents.Raise(new ContentSelectionCleanupRequestedEvent());
        }
        
        private void ShowRollForwardDialog()
        {
            _logger.Info("Show 'RollForward Dialog");
            // The dialog is raised through a confirmation interaction request that pairs
            // RollForwardView with the factory's view model and takes its caption from the
            // resource strings.
            _interactionDialogService.GetConfirmationInteractionRequest<RollForwardView, RollForwardViewModel>().Raise(ConfirmationEx.Create(GalveRia.Properties.Resources.RollForwardDialogCaption, _rollForwardViewModelFactory()));
        }
    }
}
