/*
 * Checks the OneStream connection form with FluentValidation rules for the name, binding,
 * application, scenario type, cube and connection state. Each failing rule carries a resource
 * message. The Must predicates receive the whole view model. They check sibling data such as the
 * parent's connections and the offered bindings, scenario types and cubes, not just the field
 * value.
 */
using System;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Properties;
using FluentValidation;
using OneStream.Bindings;
using OneStream.Models;
using OneStream.Properties;

namespace OneStream.DataConnectionEditor
{
    /// <summary>
    ///     OneStream <see cref="DataConnectionViewModelBase" /> validator.
    /// </summary>
    internal sealed class DataConnectionViewModelValidator : AbstractValidator<DataConnectionViewModelBase>
    {
        /// <summary>
        /// For scenario type and cube, the empty-list check is listed before the empty-value check.
        /// A form with nothing to pick therefore reports missing options ahead of a blank choice.
        /// </summary>
        public DataConnectionViewModelValidator()
        {
            // Name
            RuleFor(vm => vm.Name)
                .NotEmpty().WithMessage(DataAdaptors.Common.Properties.Resources.FormConnectionNameEmptyError)
                .Must(BeUniqueName).WithMessage(DataAdaptors.Common.Properties.Resources.FormConnectionNameExistsError);

            // Binding
            RuleFor(vm => vm.Binding)
                .NotNull().WithMessage(OneStream.Properties.Resources.FormNoBindingError)
                .Must(BeValid).WithMessage(OneStream.Properties.Resources.FormNotValidBindingError);

            // Application
            RuleFor(vm => vm.Application)
                .NotEmpty().WithMessage(OneStream.Properties.Resources.FormApplicationEmptyError);

            // ScenarioType
            RuleFor(vm => vm.ScenarioType)
                .Must(BeSelectableScenarioType).WithMessage(OneStream.Properties.Resources.FormNoScenarioTypesError)
                .NotEmpty().WithMessage(OneStream.Properties.Resources.FromEmptyScenarioTypeError);

            // Cube
            RuleFor(vm => vm.Cube)
                .Must(BeSelectableCube).WithMessage(OneStream.Properties.Resources.FormNoCubesTypesError)
                .NotEmpty().WithMessage(OneStream.Properties.Resources.FromEmptyCubeTypeError);

            // Connection
            RuleFor(vm => vm.IsDisconnected)
                .Equal(false).WithMessage(DataAdaptors.Common.Properties.Resources.ConnectionFormConnectionNotEstablishedError);
        }

        private static bool BeUniqueName(DataConnectionViewModelBase vm, string value)
        {
            // Compares against every other connection in the parent, leaving out the selected one
            // so an edit can keep its own name. Case is ignored and only the typed value is
            // trimmed, so " Sales " clashes with an existing "sales".
            return vm.Parent.Connections.Except(vm.Parent.SelectedConnection.Yield())
                .All(c => !string.Equals(c.Name, value?.Trim(), StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool BeValid(DataConnectionViewModelBase vm, OneStreamBinding binding)
        {
            // Passes only when some entry in the view model's Bindings list has the same Name and
            // Type as the chosen binding. A stored binding must be in that list to be accepted.
            return vm.Bindings.Any(b => b.Name == binding?.Name && b.Type == binding?.Type);
        }

        /// <summary>
        /// Ignores the value and only checks that at least one scenario type is offered to choose
        /// from.
        /// </summary>
        private static bool BeSelectableScenarioType(DataConnectionViewModelBase vm, object scenarioType)
        {
            return vm.ScenarioTypes.Any();
        }

        /// <summary>
        /// Ignores the value and only checks that at least one cube is offered.
        /// </summary>
        private static bool BeSelectableCube(DataConnectionViewModelBase vm, object cube)
        {
            return vm.Cubes.Any();
        }
    }
}
