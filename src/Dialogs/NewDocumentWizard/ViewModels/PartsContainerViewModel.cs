/*
 * Base for view models made of child parts that are validatable themselves. Assigning Parts
 * subscribes weakly to each child's ErrorsChanged, and every such change refreshes and
 * re-validates ArePartsValid. The container's own errors therefore follow its children. The weak
 * subscriptions keep the children from holding the container alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.ViewModelInfrastructure;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using EnsureThat;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public abstract class PartsContainerViewModel : ValidatableViewModel
    {
        private List<ValidatableViewModel> _parts;
        
        public List<ValidatableViewModel> Parts
        {
            get => _parts;
            set
            {
                // Parts must not be null, since AttachHandlers enumerates it. Replacing the list
                // does not remove handlers from the old parts.
                _parts = value;
                AttachHandlers(_parts);
                UpdateArePartsValid();
            }
        }

        /// <summary>
        /// All returns true for an empty list, so a container with no parts counts as valid.
        /// </summary>
        public bool ArePartsValid => Parts.All(vm => !vm.HasErrors);

        private void AttachHandlers(IEnumerable<ValidatableViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                WeakEventManager<ValidatableViewModel, EventArgs>.AddHandler(viewModel, nameof(ErrorsChanged), OnChildrenErrorsChanged);
            }
        }

        private void OnChildrenErrorsChanged(object sender, EventArgs e)
        {
            UpdateArePartsValid();
        }

        private void UpdateArePartsValid()
        {
            OnPropertyChanged(() => ArePartsValid);
            // Re-validating this property lets the container's HasErrors reflect its children, not
            // only raise a change notification.
            ValidateAsync(() => ArePartsValid);
        }

        protected override FluentValidation.IValidator GetValidator()
        {
            return new PartsContainerViewModelValidator();
        }
    }
}
