/*
 * Validates the entity page's fields. The identifier has to match the selected scheme's pattern,
 * and LEI identifiers also need a valid checksum. The scheme URL must be a URL, and a country and
 * a scheme must be selected.
 */
using System.Text.RegularExpressions;
using Common.Helpers;
using Dialogs.NewDocumentWizard.ViewModels.EntityPageViewModels;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels.Validators
{
    public class EntityViewModelValidator : AbstractValidator<EntityViewModel>
    {
        private const string LegalEntityIdentifierPattern = "^([a-zA-Z0-9]{20})$";

        public EntityViewModelValidator()
        {
            RuleFor(vm => vm.EntityName)
                .NotNull()
                .NotEmpty()
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterEntityNameErrorMessage);
            RuleFor(vm => vm.EntityIdentifier)
                .Must(MatchThePattern)
                .WithMessage(
                    vm => string.IsNullOrWhiteSpace(vm.SelectedScheme?.ErrorMessage)
                        ? Properties.Resources.NewDocumentWizardViewEnterEntityIdentifierErrorMessage
                        : vm.SelectedScheme.ErrorMessage);
            RuleFor(vm => vm.IdentifierSchemeUrl)
                .Must(UriHelper.IsUrl)
                .WithMessage(Properties.Resources.NewDocumentWizardViewEnterValidUrlErrorMessage);
            RuleFor(vm => vm.SelectedCountry)
                .NotNull()
                .WithMessage(Properties.Resources.NewDocumentWizardViewCountryOfIncorporationErrorMessage);
            RuleFor(vm => vm.SelectedScheme)
                .NotNull()
                .WithMessage(Properties.Resources.NewDocumentWizardViewTypeOfOrganisationErrorMessage);
        }

        /// <summary>
        /// The identifier must be non-blank, match the scheme pattern and pass the LEI checksum
        /// where it applies. With no scheme or a blank pattern, the empty pattern matches any
        /// string, so only the non-blank check and the checksum step remain.
        /// </summary>
        private static bool MatchThePattern(EntityViewModel entityViewModel, string identifier)
        {
            var pattern = string.Empty;
            if (!string.IsNullOrWhiteSpace(entityViewModel.SelectedScheme?.Pattern))
                pattern = entityViewModel.SelectedScheme.Pattern;
            return !string.IsNullOrWhiteSpace(identifier) && Regex.IsMatch(identifier, pattern) &&
                   DoesHaveValidChecksumIfLegalEntityIdentifier(pattern, identifier);
        }

        /// <summary>
        /// The checksum is checked only when the scheme pattern is exactly the 20-alphanumeric
        /// constant above. Any other pattern passes this step unchanged.
        /// </summary>
        private static bool DoesHaveValidChecksumIfLegalEntityIdentifier(string pattern, string identifier)
        {
            return pattern != LegalEntityIdentifierPattern ||
                   LegalEntityIdentifierValidationHelper.ValidateChecksum(identifier);
        }
    }
}
