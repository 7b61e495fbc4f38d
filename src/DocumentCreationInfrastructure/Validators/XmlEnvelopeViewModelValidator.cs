/*
 * Defines the FluentValidation rules for the XML envelope form. Domain and identifier type must be
 * non-empty, identifier and email must be non-blank text made only of legal XML characters, and
 * email must also pass the address format check.
 */
using DocumentCreationInfrastructure.Contracts.Models;
using DocumentCreationInfrastructure.ViewModels;
using FluentValidation;
using System.Linq;
using System.Xml;

namespace DocumentCreationInfrastructure.Validators
{
    public sealed class XmlEnvelopeViewModelValidator : AbstractValidator<XmlEnvelopeViewModel>
    {


        public XmlEnvelopeViewModelValidator()
        {
            RuleFor(vm => vm.SelectedDomain).
                NotEmpty().
                WithMessage(x => Properties.Resources.XmlEnvelopeFieldErrorMessage);

            RuleFor(vm => vm.SelectedIdentifierType).
                NotEmpty().
                WithMessage(x => Properties.Resources.XmlEnvelopeFieldErrorMessage);

            RuleFor(vm => vm.Identifier).
                Must(BeValidXmlValue).
                WithMessage(x => Properties.Resources.XmlEnvelopeFieldErrorMessage);

            // Both email checks report the same message, so an email with illegal XML characters
            // and one that is not an address show the same text.
            RuleFor(vm => vm.Email).
                Must(BeValidXmlValue).
                WithMessage(x => Properties.Resources.XmlEnvelopeEmailErrorMessage).
                EmailAddress().
                WithMessage(x => Properties.Resources.XmlEnvelopeEmailErrorMessage);
        }

        /// <summary>
        /// Returns true only for text that is not null, empty or whitespace and whose every char
        /// passes XmlConvert.IsXmlChar. For example, a string containing U+0001 fails.
        /// </summary>
        private static bool BeValidXmlValue(string s)
        {
            return string.IsNullOrWhiteSpace(s) == false && s.All(XmlConvert.IsXmlChar);
        }
    }
}
