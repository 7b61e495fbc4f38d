/*
 * Validates the connection editor's view model before saving. The name must be non-empty, the
 * account type must be set, and the account must be set. The name and the login account must also
 * not clash with any other connection held by the parent editor. Both uniqueness checks skip the
 * parent's selected connection, so re-saving a connection is not a clash with itself.
 */
using System;
using System.Linq;
using FluentValidation;
using NetSuite.Properties;

namespace NetSuite.ConnectionEditorForm
{
    internal sealed class NetSuiteConnectionViewModelValidator : AbstractValidator<NetSuiteConnectionViewModelBase>
    {
        public NetSuiteConnectionViewModelValidator()
        {
            RuleFor(vm => vm.Name)
                .NotEmpty().WithMessage(Resources.NetSuiteConnectionEditorViewModelNameToAddEmptyValidationMessage)
                .Must(BeUniqueName).WithMessage(Resources.NetSuiteConnectionEditorViewModelNameToAddAlreadyExistsValidationMessage);

            RuleFor(vm => vm.SelectedAccountType)
                .Must(value => value != null)
                .WithMessage(Resources.NetSuiteConnectionEditorViewModelAccountTypeToAddEmptyValidationMessage);


            RuleFor(vm => vm.SelectedAccount)
                .Must(value => value != null)
                .WithMessage(Resources.NetSuiteConnectionEditorViewModelAccountToAddEmptyValidationMessage)                .Must(BeUniqueAccount).WithMessage(Resources.NetSuiteConnectionEditorViewModelAccountToAddAlreadyExistsValidationMessage);
        }

        private static bool BeUniqueAccount(NetSuiteConnectionViewModelBase vm, Data.LoginAccount value)
        {
            // This is the same shape as the name check, but it matches on the login account's
            // InternalId, ignoring case.
            return vm.Parent.Connections
                .Where(c => c != vm.Parent.SelectedConnection)
                .All(c => !string.Equals(c.LoginAccount.InternalId, value?.InternalId, StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool BeUniqueName(NetSuiteConnectionViewModelBase vm, string value)
        {
            // It compares ignoring case against every connection except the selected one. For
            // example, with connections "Sales" and "Ops" and "Ops" selected, entering "ops"
            // passes and "SALES" fails.
            return vm.Parent.Connections
                .Where(c => c != vm.Parent.SelectedConnection)
                .All(c => !string.Equals(c.Name, value, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
