/*
 * Checks the custom XBRL naming dialog's view model with FluentValidation. Reporting entity,
 * accounting version, final version and subtype must be non-empty, and the identification number
 * must be exactly eight digits. Each failed rule reports its own resource message.
 */
using System.Linq;
using FluentValidation;
using static GalveRia.Properties.Resources;

namespace GalveRia.Commands.Export.CustomXbrlNaming
{
    internal sealed class CustomXbrlNamingDialogViewModelValidator : AbstractValidator<CustomXbrlNamingDialogViewModel>
    {
        public CustomXbrlNamingDialogViewModelValidator()
        {
            RuleFor(vm => vm.ReportingEntity)
                .NotEmpty()
                .WithMessage(CustomXbrlNamingDialogViewReportingEntityErrorMessage);

            RuleFor(vm => vm.IdentificationNumber)
                .Must(BeValidIdentificationNumber)
                .WithMessage(CustomXbrlNamingDialogViewIdentificationNumberErrorMessage);

            RuleFor(vm => vm.AccountingVersion)
                .NotEmpty()
                .WithMessage(CustomXbrlNamingDialogViewAccountingVersionErrorMessage);

            RuleFor(vm => vm.FinalVersion)
                .NotEmpty()
                .WithMessage(CustomXbrlNamingDialogViewFinalVersionErrorMessage);

            RuleFor(vm => vm.SubType)
                .NotEmpty()
                .WithMessage(CustomXbrlNamingDialogViewSubTypeErrorMessage);
        }

        /// <summary>
        /// Null or whitespace fails before Length is read. "01234567" passes, "1234567" fails on
        /// length and "1234 567" fails because a space is not a digit.
        /// </summary>
        private static bool BeValidIdentificationNumber(string number)
        {
            return !string.IsNullOrWhiteSpace(number) && number.Length == 8 && number.All(char.IsDigit);
        }
    }
}
