/*
 * Dialog view model that receives the parameter-entry view model through an interaction request
 * and exposes the entered values by name. It allows confirmation only while that view model
 * reports no errors.
 */
using EnsureThat;

using Common.Interaction;

using System.Collections.Generic;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Coordinates the entering of parameter values used in an exported file name.
    /// </summary>
    internal sealed class EnterExportedFileNameParamsDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        // Properties.
        public EnterExportedFileNameParamsViewModel EnterExportedFileNameParamsViewModel { get; private set; }

        // IInteractionAware implementation.
        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            var viewModelParams = interactionParams as EnterExportedFileNameParamsDialogInteractionParams;
            if (viewModelParams == null)
            {
                // Interaction parameters of any other type are ignored, and the property keeps
                // whatever value it already had.
                return;
            }

            EnterExportedFileNameParamsViewModel = viewModelParams.EnterExportedFileNameParamsViewModel;
        }

        public IReadOnlyDictionary<string, string> GetParameterValuesByName()
        {
            // Delegates to the child view model, so this needs OnInteractionRequested to have set
            // the property first.
            return EnterExportedFileNameParamsViewModel.GetParameterValuesByName();
        }

        protected override bool CanConfirm()
        {
            // Confirmation follows the child's errors, which come from its single rule that every
            // parameter view model is valid.
            return !EnterExportedFileNameParamsViewModel.HasErrors;
        }
    }
}
