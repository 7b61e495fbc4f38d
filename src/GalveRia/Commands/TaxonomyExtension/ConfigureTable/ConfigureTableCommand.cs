/*
 * Opens a notification dialog for configuring the table of the section currently being tagged. The
 * constructor stores the services and a view model factory, then registers DoConfigureTable as the
 * execute delegate. On each run, the dialog title is formatted from the selected section's display
 * label, and the current taxonomy is passed as interaction parameters. The dialog is a
 * Notification raised without a callback, so nothing is read back from it and the document is not
 * marked dirty here.
 */
using GalveRia.Commands.Contracts;
using System;
using Common.Commands;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using Services.Application.Contracts;
using GalveRia.TaxonomyExtension.ConfigureTable;
using Tagging.Contracts.TaxonomyExtension;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.ConfigureTable
{
    /// <summary>
    /// Opens the table configuration dialog for the section currently being tagged.
    /// </summary>
    internal class ConfigureTableCommand : AsyncRelayCommand, IConfigureTableCommand
    {
        private readonly ITaxonomyViewModel _taxonomyViewModel;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;
        /// <summary>
        /// The factory is invoked on every run, so each dialog gets a new view model instead of a
        /// shared one.
        /// </summary>
        private readonly Func<ConfigureTableViewModel> _configureTableViewModelFactory;

        public ConfigureTableCommand(
            ITaxonomyViewModel taxonomyViewModel,
            IInteractionDialogService interactionDialogService, 
            Func<ConfigureTableViewModel> configureTableViewModelFactory, 
            ICurrentlyTaggingStateService currentlyTaggingStateService)
        {
            _taxonomyViewModel = taxonomyViewModel;
            _interactionDialogService = interactionDialogService;
            _configureTableViewModelFactory = configureTableViewModelFactory;
            _currentlyTaggingStateService = currentlyTaggingStateService;

            // Unlike the sibling commands, no can-execute delegate is passed here.
            InitializeDelegates(DoConfigureTable);
        }

        /// <summary>
        /// The taxonomy and the selected section are read at run time, so the dialog reflects
        /// whatever is current when the command runs.
        /// </summary>
        private void DoConfigureTable()
        {
            // The title cast assumes that SelectedSection is a TaxonomyNodeBase; otherwise the
            // cast throws.
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Notification>>("ConfigureTableView")
                .Raise(new NotificationWithParams
                {                   
                    Title = string.Format(GalveRia.Properties.Resources.ConfigureTableDialogTitle,
                        _currentlyTaggingStateService.SelectedSection.DisplayLabel),
                    Content = _configureTableViewModelFactory.Invoke(),
                    InteractionParams = new ConfigureTableInteractionParams(_taxonomyViewModel.CurrentTaxonomy)
                });
        }
    }
}
