/*
 * Validates the single data adaptor configuration. A connection must be selected and valid, and
 * the fetched value must be valid, with the connection's own error shown when it has one.
 */
using DataAdaptors.Common.Properties;
using FluentValidation;

namespace OneStream.SingleDataAdaptorConfiguration
{
    internal sealed class SingleDataAdaptorConfigurationViewModelValidator : AbstractValidator<SingleDataAdaptorConfigurationViewModel>
    {
        public SingleDataAdaptorConfigurationViewModelValidator()
        {
            // The second check also passes when no connection is selected, so a missing connection
            // gives only the no-connection message and not both.
            RuleFor(vm => vm.SelectedConnection)
                .Must((vm, _) => vm.SelectedConnection != null)
                .WithMessage(Resources.SingleDataAdaptorConfigurationNoConnectionError) // This one must be added first
                .Must((vm, _) => vm.IsConnectionValid || vm.SelectedConnection == null)
                .WithMessage(Resources.SingleDataAdaptorConfigurationInvalidConnectionError);

            // When the connection passed on has an error, its last error text replaces the generic
            // value-type message.
            RuleFor(vm => vm.DataAdaptorFetchedValueFormatted)
                .Must((vm, _) => vm.IsDataAdaptorFetchedValueValid)
                .WithMessage(vm => (vm.ConnectionToPass?.HasError ?? false)
                    ? vm.ConnectionToPass.LastError
                    : Resources.SingleDataAdaptorConfigurationValueTypeError);
        }
    }
}
