/*
 * Carries an already-built EnterExportedFileNameParamsViewModel through the IInteractionParams
 * channel. ExportedFileNameParamsProvider creates it, and
 * EnterExportedFileNameParamsDialogViewModel.OnInteractionRequested unpacks it.
 */
using EnsureThat;
using Common.Interaction;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Provides the method of passing parameters to <see cref="EnterExportedFileNameParamsDialogViewModel"/>.
    /// </summary>
    internal class EnterExportedFileNameParamsDialogInteractionParams : IInteractionParams
    {
        // Construction.
        public EnterExportedFileNameParamsDialogInteractionParams(EnterExportedFileNameParamsViewModel enterExportedFileNameParamsViewModel)
        {
            // A null view model is rejected here, so the property is never null once the object
            // exists.
            Ensure.That(enterExportedFileNameParamsViewModel, nameof(enterExportedFileNameParamsViewModel)).IsNotNull();

            EnterExportedFileNameParamsViewModel = enterExportedFileNameParamsViewModel;
        }

        public EnterExportedFileNameParamsViewModel EnterExportedFileNameParamsViewModel { get; }
    }
}
