/*
 * Validates the roll-forward report period. The end date must fall after the start date and before
 * a ceiling two years short of DateTime.MaxValue, and each failure reports its own resource
 * message.
 */
using FluentValidation;
using GalveRia.Properties;
using System;


#pragma warning disable 472

namespace GalveRia.RollForward
{
    internal sealed class RollForwardViewModelValidator : AbstractValidator<RollForwardViewModel>
    {
        public RollForwardViewModelValidator()
        {
            IRuleBuilderOptions<RollForwardViewModel, DateTime> reportEndDateRule = RuleFor(vm => vm.ReportEndDate)
                .GreaterThan(x => x.ReportStartDate)
                .WithMessage(Resources.RollForwardViewModelEndDateMustBeGreaterThanStartDateMessage);

            // This check is chained onto the same rule builder, so it also applies to
            // ReportEndDate.
            reportEndDateRule
                .LessThan(DateTime.MaxValue.AddYears(-2))
                .WithMessage(Resources.RollForwardViewModelEndDateInvalid);

        }
    }
}
