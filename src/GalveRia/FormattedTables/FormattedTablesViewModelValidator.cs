/*
 * FluentValidation rules for the formatted-tables view model. Row and column counts and both
 * column widths must each lie in the inclusive range 1 to 99, and each property has its own
 * resource message.
 */
using FluentValidation;
using GalveRia.Properties;

namespace GalveRia.FormattedTables
{
    public class FormattedTablesViewModelValidator : AbstractValidator<FormattedTablesViewModel>
    {
        public FormattedTablesViewModelValidator()
        {
            RuleFor(vm => vm.DataRowsNumber).Must(BeValidRowsOrColumnsCount).WithMessage(Resources.FormattedTablesViewModelValidatorRowCountErrorMessage);
            RuleFor(vm => vm.DataObjectColumnCount).Must(BeValidRowsOrColumnsCount).WithMessage(Resources.FormattedTablesViewModelValidatorColumnCountErrorMessage);
            RuleFor(vm => vm.DescriptionColumnWidth).Must(BeValidColumnWidth).WithMessage(Resources.FormattedTablesViewColumnWidthErrorMessage);
            RuleFor(vm => vm.DataObjectColumnWidth).Must(BeValidColumnWidth).WithMessage(Resources.FormattedTablesViewColumnWidthErrorMessage);
        }

        private bool BeValidRowsOrColumnsCount(int count)
        {
            // Both ends are inclusive: 0 and 100 fail, while 1 and 99 pass.
            return count is >= 1 and <= 99;
        }

        private bool BeValidColumnWidth(float width)
        {
            // The check is on a float, so 0.5 and 99.5 fail while 1.0 and 99.0 pass.
            return width is >= 1 and <= 99;
        }
    }
}
