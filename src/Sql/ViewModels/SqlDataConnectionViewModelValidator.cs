/*
 * Connection form rules: server and database must be non-empty, and the connection must be open,
 * which also keeps Save disabled through HasErrors.
 */
using FluentValidation;
using Sql.Properties;

namespace Sql.ViewModels
{
    internal sealed class SqlDataConnectionViewModelValidator : AbstractValidator<SqlDataConnectionViewModelBase>
    {
        public SqlDataConnectionViewModelValidator()
        {
            RuleFor(vm => vm.Server).NotEmpty().WithMessage(Resources.SqlConnectionFormServerValidationError);
            RuleFor(vm => vm.Database).NotEmpty().WithMessage(Resources.SqlConnectionFormDatabaseValidationError);
            RuleFor(vm => vm.IsDisconnected).Equal(false).WithMessage(Resources.SqlConnectionFormConnectValidationError);
        }
    }
}
