/*
 * Shows the modal options dialog and, when the user confirms it while a document is open, applies
 * the changed settings to that document. ShowOptionsDialog stores the document's extension
 * namespace and prefix in fields before the dialog opens, and ApplySettings compares them with the
 * values read afterwards, so this capture must happen before each dialog. ApplySettings rescales
 * monetary data and refreshes inline tags. For taxonomies that support extensions, it also
 * rewrites section ids, tag prefixes and definition node prefixes. All of this runs inside a busy
 * state, and a selection-change event follows.
 */
using GalveRia.Commands.Contracts;
using EnsureThat;
using Prism.Logging;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Data;
using Data.Interfaces;
using GalveRia.Interfaces;
using GalveRia.Options;
using Services.Application.Contracts;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.Events;
using Resources = GalveRia.Properties.Resources;
using System;
using System.Threading.Tasks;
using System.Windows;
using SuccincT.Options;
using Tagging.Contracts.Scales;
using Tagging.Contracts.TaxonomyExtension;

namespace GalveRia.Commands
{
    internal sealed class OpenOptionsDialogCommand : AsyncRelayCommand, IOpenOptionsDialogCommand
    {
        private readonly Func<OptionsDialog> _optionsDialogFactory;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMonetaryDataObjectSettingsUpdater _monetaryDataObjectSettingsUpdater;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IExtensionNamespaceUpdateService _extensionNamespaceUpdateService;
        private readonly IExtensionTagNameUpdateService _extensionTagNameUpdateService;
        private readonly IExtensionDefinitionNodeNameUpdateService _extensionDefinitionNodeNameUpdateService;
        private readonly ITaxonomyViewModel _taxonomyViewModel;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Values captured just before the dialog opens, kept for ApplySettings to compare against;
        /// both are null if no document was open at that time.
        /// </summary>
        private string _oldExtensionNamespace;
        private string _oldExtensionPrefix;

        public OpenOptionsDialogCommand(
            Func<OptionsDialog> optionsDialogFactory,
            ICurrentDocumentService currentDocumentService,
            IMonetaryDataObjectSettingsUpdater monetaryDataObjectSettingsUpdater,
            ApplicationMenuViewModel applicationMenuViewModel,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IExtensionNamespaceUpdateService extensionNamespaceUpdateService,
            IExtensionTagNameUpdateService extensionTagNameUpdateService,
            IExtensionDefinitionNodeNameUpdateService extensionDefinitionNodeNameUpdateService,
            ITaxonomyViewModel taxonomyViewModel,
            IBusyService busyService,
            ILoggerFacade logger)
        {
            Ensure.That(optionsDialogFactory).IsNotNull();
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(monetaryDataObjectSettingsUpdater).IsNotNull();
            Ensure.That(applicationMenuViewModel).IsNotNull();
            Ensure.That(documentTaxonomyFinder).IsNotNull();
            Ensure.That(extensionNamespaceUpdateService).IsNotNull();
            Ensure.That(extensionTagNameUpdateService).IsNotNull();
            Ensure.That(extensionDefinitionNodeNameUpdateService).IsNotNull();
            Ensure.That(taxonomyViewModel).IsNotNull();
            Ensure.That(busyService).IsNotNull();
            Ensure.That(logger).IsNotNull();

            _optionsDialogFactory = optionsDialogFactory;
            _currentDocumentService = currentDocumentService;
            _monetaryDataObjectSettingsUpdater = monetaryDataObjectSettingsUpdater;
            _applicationMenuViewModel = applicationMenuViewModel;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _extensionNamespaceUpdateService = extensionNamespaceUpdateService;
            _extensionTagNameUpdateService = extensionTagNameUpdateService;
            _extensionDefinitionNodeNameUpdateService = extensionDefinitionNodeNameUpdateService;
            _taxonomyViewModel = taxonomyViewModel;
            _busyService = busyService;
            _logger = logger;

            InitializeDelegates(DoOpenOptionsDialog);
        }

        private void DoOpenOptionsDialog()
        {
            DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));

            // MatchExec runs the lambda only for Some, so a cancelled dialog applies nothing. The
            // lambda is async, so this method returns at the lambda's first await while the
            // settings are still being applied.
            ShowOptionsDialog().
                MatchExec(async vm =>
                {
                    // Checked again after the dialog closes. If no document is current, nothing is
                    // applied and no selection event is raised.
                    if (_currentDocumentService.CurrentDocument == null)
                    {
                        return;
                    }

                    using (_busyService.GetBusyStateToken("MainBusyState", Resources.OptionsCommandUpdatingTagsBusyMessage))
                    {
                        await ApplySettings(vm);
                    }

                    // Raised only after the busy token has been released, and only when settings
                    // were applied.
                    DomainEvents.Raise(new ChangeSelectionRequestedEvent());
                });
        }

        private Option<OptionsViewModel> ShowOptionsDialog()
        {
            _logger.Info("Show 'Options' Dialog");
            _oldExtensionNamespace = TryGetTaxonomyExtensionNamespace();
            _oldExtensionPrefix = TryGetTaxonomyExtensionPrefix();
            var dialog = _optionsDialogFactory();
            // Setting the main window as Owner keeps the modal dialog tied to it while ShowDialog
            // blocks until the dialog closes.
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
            
            // A null DialogResult (closed without a result) is treated the same as false.
            if (!dialog.DialogResult.HasValue || !dialog.DialogResult.Value)
            {
                return Option<OptionsViewModel>.None();
            }

            return Option<OptionsViewModel>.Some(dialog.OptionsViewModel);
        }

        private string TryGetTaxonomyExtensionNamespace()
        {
            return _currentDocumentService.CurrentDocument?.AuthorSettings.GetExtensionNamespaceOrDefault();
        }

        private string TryGetTaxonomyExtensionPrefix()
        {
            return _currentDocumentService.CurrentDocument?.AuthorSettings.GetExtensionPrefixOrDefault();
        }

        private async Task ApplySettings(OptionsViewModel vm)
        {
            var document = _currentDocumentService.CurrentDocument;

            if (vm.WasSourceScaleChanged)
            {
                // Rescaling runs on a worker thread and uses the default source scale that the
                // dialog has just stored in the author settings.
                await Task.Run(() =>
                {
                    _monetaryDataObjectSettingsUpdater.UpdateSourceScale(document, document.AuthorSettings.DefaultSourceDataScale);
                });
            }

            if (vm.WasDataObjectValueDisplayChanged)
            {
                await Task.Run(() =>
                {
                    _applicationMenuViewModel.UpdateInlineTags(false);
                });
            }

            // Without a found taxonomy that supports extensions, the method stops here, after the
            // scale and inline-tag updates but before any namespace or prefix rewrite.
            if (!_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out var taxonomy) ||
                !taxonomy.IsTaxonomyExtensionSupported)
            {
                return;
            }

            var newExtensionNamespace = TryGetTaxonomyExtensionNamespace();
            // Ordinal string comparison. The update also runs when the namespace is unchanged but
            // the document has the legacy namespace issue, for example when old and new are both
            // "x". Unlike the other updates, it runs on the calling thread.
            if (_oldExtensionNamespace != newExtensionNamespace || document.HasLegacyExtensionNamespaceIssue())
            {
                _extensionNamespaceUpdateService.UpdateSectionIds(document, taxonomy, _oldExtensionNamespace, newExtensionNamespace);
            }

            var newExtensionPrefix = TryGetTaxonomyExtensionPrefix();
            // If no document was open when the dialog opened, the old prefix is null, so any
            // non-null prefix read now counts as a change.
            if (_oldExtensionPrefix != newExtensionPrefix)
            {
                await Task.Run(() =>
                {
                    _extensionTagNameUpdateService.UpdateTagsPrefixes(document, taxonomy, _oldExtensionPrefix, newExtensionPrefix);
                    _extensionDefinitionNodeNameUpdateService.UpdateDefinitionNodePrefixes(document, taxonomy, _oldExtensionPrefix, newExtensionPrefix);
                });

                // Cleared after both prefix rewrites have finished; the awaited continuation
                // resumes on the captured UI context.
                _taxonomyViewModel.SelectedNode = null;
            }
        }
    }
}
