/*
 * FluentValidation rules for the HFM connection editor. The name must be non-empty and unique
 * among the parent's connections. The cluster and application lists must have loaded items and a
 * selection, and POV defaults must be set. The add-mode flag decides whether the connection being
 * edited is left out of the uniqueness check.
 */
using FluentValidation;
using HFM.Properties;
using System.Linq;
using Common.Extensions;

namespace HFM.ConnectionEditorForm
{
    internal sealed class HfmConnectionViewModelValidator : AbstractValidator<HfmConnectionViewModelBase>
    {
        /// <summary>
        /// True when adding a new connection; in edit mode the selected connection is skipped so it
        /// can keep its own name.
        /// </summary>
        private readonly bool _isInAddMode;

        public HfmConnectionViewModelValidator(bool isInAddMode)
        {
            _isInAddMode = isInAddMode;

            RuleFor(vm => vm.Name)
                .NotEmpty()
                    .WithMessage(Resources
                        .HFMConnectionEditorViewModelNameToAddEmptyValidationMessage)
                .Must(BeUnique)
                    .WithMessage(Resources
                        .HFMConnectionEditorViewModelNameToAddAlreadyExistsValidationMessage);

            // The Must check is declared before NotEmpty, so an empty cluster list is reported
            // ahead of a missing selection.
            RuleFor(vm => vm.SelectedCluster)
                .Must(BeSelectableCluster)
                    .WithMessage(GetNotLoadedClustersErrorMessage)
                .NotEmpty()
                    .WithMessage(Resources.
                        HFMConnectionEditorViewModelClusterToAddEmptyValidationMessage);

            RuleFor(vm => vm.SelectedApplication)
                .Must(BeSelectableApplication)
                    .WithMessage(Resources.
                        HFMConnectionEditorViewModelApplicationToAddCollectionEmptyValidationMessage)
                .NotEmpty()
                    .WithMessage(Resources.
                        HFMConnectionEditorViewModelApplicationToAddEmptyValidationMessage);

            RuleFor(vm => vm.PovDefaults)
                .NotNull()
                    .WithMessage(Resources.
                        HFMConnectionEditorViewModelPOVDefaultsToAddEmptyValidationMessage);
        }

        /// <summary>
        /// The entered value is trimmed and compared case-insensitively, while existing names are
        /// not trimmed. For example, " Sales " clashes with "sales", but "Sales" does not clash
        /// with a stored "Sales ".
        /// </summary>
        private bool BeUnique(HfmConnectionViewModelBase vm, string value)
        {
            return vm.Parent.Connections
                .Where(c => _isInAddMode || c.UniqueId != vm.Parent.SelectedConnection?.UniqueId)
                .All(c => !string.Equals(c.Name, value?.Trim(), System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The selected value is ignored; the rule passes whenever at least one cluster is loaded.
        /// </summary>
        private static bool BeSelectableCluster(HfmConnectionViewModelBase vm, object value)
        {
            return vm.Clusters.Any();
        }        

        /// <summary>
        /// Gives the web-service error message when WereClustersNotLoadedDueToCastError returns
        /// true, and otherwise the empty-collection message.
        /// </summary>
        private static string GetNotLoadedClustersErrorMessage(HfmConnectionViewModelBase vm)
        {
            return WereClustersNotLoadedDueToCastError(vm)
                ? Resources.HfmConnectionViewModelValidatorNotLoadedClustersDueToWebServiceErrorValidationMessage
                : Resources.HFMConnectionEditorViewModelClusterToAddCollectionEmptyValidationMessage;
        }
        
        private static bool WereClustersNotLoadedDueToCastError(HfmConnectionViewModelBase vm)
        {
            return vm.LastGetClusterNamesException.
                MatchResult(exception =>
                    !exception.ToString().Contains(Resources.HfmConnectionViewModelValidatorClasterNamesCastErrorMessage), true);
        }

        private static bool BeSelectableApplication(HfmConnectionViewModelBase vm, object value)
        {
            return vm.Applications.Any();
        }
    }
}
