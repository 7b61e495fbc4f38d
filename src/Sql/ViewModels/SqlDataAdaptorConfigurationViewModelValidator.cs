/*
 * Validation rules for the SQL adaptor configuration: a connection must be selected and valid, and
 * the fetched value must have passed validation.
 */
using FluentValidation;
using Sql.Properties;

namespace Sql.ViewModels
{
    internal sealed class SqlDataAdaptorConfigurationViewModelValidator
        : AbstractValidator<SqlDataAdaptorConfigurationViewModel>
    {
        public SqlDataAdaptorConfigurationViewModelValidator()
        {
            // The second condition passes when nothing is selected, so a missing connection
            // reports only the empty-selection message.
            RuleFor(vm => vm.SelectedConnection)
                .Must((vm, c) => vm.SelectedConnection != null)
                .WithMessage(Resources.SqlDataAdaptorConfigurationSelectedConnectionEmptyMessage)
                .Must((vm, c) => vm.IsConnectionValid || vm.SelectedConnection == null)
                .WithMessage(Resources.SqlDataAdaptorConfigurationSelectedConnectionValidationMessage);
            RuleFor(vm => vm.DataAdaptorFetchedValueFormatted)
                .Must((vm, c) => vm.IsDataAdaptorFetchedValueValid)
                .WithMessage(Resources.SqlDataAdaptorConfigurationDataAdaptorFetchedValueFormattedValidationMessage);
        }
    }
}
