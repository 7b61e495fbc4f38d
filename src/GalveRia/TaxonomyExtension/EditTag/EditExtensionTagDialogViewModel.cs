/*
 * Confirmation dialog for editing an existing extension tag. When an interaction request carries
 * EditExtensionTagDialogInteractionParams, it builds an edit-mode ChangeTagPropertiesViewModel for
 * that node through the injected factory and exposes it for binding. Confirmation is allowed only
 * while neither that view model nor its English-label child reports errors.
 */
using System;
using System.Windows;
using Common.Interaction;
using EnsureThat;
using GalveRia.TaxonomyExtension.ChangeTagProperties;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension.EditTag
{
    internal sealed class EditExtensionTagDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        #region Private Fields

        /// <summary>
        /// Receives the node and display mode and returns a fresh properties view model; this
        /// dialog always passes Edit.
        /// </summary>
        private readonly Func<TaxonomyNode, DisplayMode, ChangeTagPropertiesViewModel> _changeTagPropertiesViewModelFactory;
        private ChangeTagPropertiesViewModel _changeTagPropertiesViewModel;

        #endregion

        #region Constructors and Destructors

        public EditExtensionTagDialogViewModel(Func<TaxonomyNode, DisplayMode, ChangeTagPropertiesViewModel> changeTagPropertiesViewModelFactory)
        {
            Ensure.That(changeTagPropertiesViewModelFactory, nameof(changeTagPropertiesViewModelFactory)).IsNotNull();

            _changeTagPropertiesViewModelFactory = changeTagPropertiesViewModelFactory;
        }

        #endregion

        #region Public Properties

        public ChangeTagPropertiesViewModel ChangeTagPropertiesViewModel
        {
            get { return _changeTagPropertiesViewModel; }
            set
            {
                SetValue(ref _changeTagPropertiesViewModel, value);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Requests with any other parameter type are ignored and leave the current view model in
        /// place. A matching request replaces it with a new instance, so earlier unsaved edits are
        /// dropped.
        /// </summary>
        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            var editExtensionTagInteractionParams = interactionParams as EditExtensionTagDialogInteractionParams;

            if (editExtensionTagInteractionParams == null)
            {
                return;
            }

            var taxonomyNode = editExtensionTagInteractionParams.TaxonomyNode;
            this.ChangeTagPropertiesViewModel = _changeTagPropertiesViewModelFactory(taxonomyNode, DisplayMode.Edit);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both error states are checked because the English-label child view model is validated
        /// separately from the parent.
        /// </summary>
        protected override bool CanConfirm()
        {
            bool hasErrors = ChangeTagPropertiesViewModel.HasErrors ||
                             ChangeTagPropertiesViewModel.LabelInEnglishControlViewModel.HasErrors;
            return !hasErrors;
        }

        #endregion
    }
}
