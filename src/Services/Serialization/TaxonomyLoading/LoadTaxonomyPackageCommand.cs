/*
 * Command that registers a taxonomy package chosen by the user. Execute refuses to run while a
 * document is open, asks for a package path, loads the package and shows a modal dialog with the
 * per-taxonomy results. It reloads the taxonomy configuration only when a result is Added or
 * Updated. Any exception from loading, the dialog or the reload is logged and reported as an
 * invalid package.
 */
using System;
using System.Windows.Input;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Serialization.Properties;
using Prism.Logging;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class LoadTaxonomyPackageCommand : Contracts.TaxonomyLoading.ILoadTaxonomyPackageCommand
    {
        private readonly IPathSelectionService _pathSelectionService;
        private readonly ITaxonomyPackageService _taxonomyPackageService;
        private readonly IMessageService _messageService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ILoggerFacade _logger;

        public LoadTaxonomyPackageCommand(
            IPathSelectionService pathSelectionService, 
            ITaxonomyPackageService taxonomyPackageService,
            IMessageService messageService,
            IInteractionDialogService interactionDialogService,
            ICurrentDocumentService currentDocumentService,
            ITaxonomyService taxonomyService,
            ILoggerFacade logger)
        {
            _pathSelectionService = pathSelectionService;
            _taxonomyPackageService = taxonomyPackageService;
            _messageService = messageService;
            _interactionDialogService = interactionDialogService;
            _currentDocumentService = currentDocumentService;
            _taxonomyService = taxonomyService;
            _logger = logger;

            this.Command = new DelegateCommand(Execute);
        }

        public ICommand Command { get; }

        private void Execute(object _)
        {
            // With a document open, the user gets a warning and nothing is loaded.
            if (_currentDocumentService.CurrentDocument != null)
            {
                _messageService.ShowWarning(Resources.TaxonomyRegisterCloseDocumentWarning);
                return;
            }

            var path = this.TryGetPath();
            // A null or empty path ends the command with no message.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The catch covers the reload as well, so a reload failure also shows the
            // invalid-package error.
            try
            {
                var resultViewModel = new LoadTaxonomyPackageResultViewModel(_taxonomyPackageService.Load(path));
                _interactionDialogService.RaiseNotification(
                    typeof(LoadTaxonomyPackageResultView).FullName, 
                    resultViewModel, 
                    Resources.LoadTaxonomyPackageResultTitle);

                // The dialog is modal: once it closes, added or updated taxonomies are read into
                // the configuration the taxonomy selector lists.
                if (resultViewModel.HasChanges)
                {
                    _taxonomyService.ReloadTaxonomyConfiguration();
                }
            }
            catch (Exception e)
            {
                // The full exception text goes to the log, while the user sees only the resource
                // message.
                _logger.Error(e.ToString());
                _messageService.ShowError(Resources.TaxonomyRegisterInvalidPackage);
            }
        }

        private string TryGetPath()
        {
            return _pathSelectionService.TryGetOpenPath(null, PathFilter.TaxonomyPackage);
        }
    }
}
