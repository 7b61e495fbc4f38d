/*
 * Base for envelope forms: each subclass supplies fixed domain and identifier-type lists and a
 * ToValue. This class holds the user's choices, passes each one through SetAndValidateValue, and
 * packs them into an XmlEnvelope model.
 */
using System.Collections.Generic;
using System.Security;
using Common.ViewModelInfrastructure;
using Data;
using DocumentCreationInfrastructure.Contracts.Models;
using DocumentCreationInfrastructure.Validators;
using FluentValidation;

namespace DocumentCreationInfrastructure.ViewModels
{
    public abstract class XmlEnvelopeViewModel : ValidatableViewModel
    {
        private Domain _selectedDomain;

        private string _validatedEmail;

        private string _validatedSelectedIdentifierType;

        private string _validatedIdentifier;

        protected XmlEnvelopeViewModel()
        {
            // In C#, a subclass's property initializers run before this base constructor, so the
            // subclass lists already exist; validating here flags the empty fields of a brand-new
            // form.
            ValidateAllAsync();
        }

        /// <summary>
        /// SelectedDomain is chosen from this list; ToModel sends only the chosen domain's Name, or
        /// null when none is chosen.
        /// </summary>
        public abstract IReadOnlyCollection<Domain> Domains { get; }

        public Domain SelectedDomain
        {
            get => _selectedDomain;
            set => SetAndValidateValue(ref _selectedDomain, value);
        }

        public string Email
        {
            get => _validatedEmail;
            set => SetAndValidateValue(ref _validatedEmail, value);
        }

        public abstract IReadOnlyCollection<string> IdentifierTypes { get; }

        public string SelectedIdentifierType
        {
            get => _validatedSelectedIdentifierType;
            set => SetAndValidateValue(ref _validatedSelectedIdentifierType, value);
        }

        public string Identifier
        {
            get => _validatedIdentifier;
            set => SetAndValidateValue(ref _validatedIdentifier, value);
        }

        /// <summary>
        /// Fixed in each subclass and passed unchanged as the envelope's last field; for example,
        /// the Belgian form gives NBB.
        /// </summary>
        public abstract string ToValue { get; }

        /// <inheritdoc />
        protected override IValidator GetValidator() => new XmlEnvelopeViewModelValidator();

        /// <summary>
        /// Returns the model representation of this instance.
        /// </summary>
        /// <returns>The model.</returns>
        public XmlEnvelope ToModel()
        {
            // Email and identifier are free text and are XML-escaped, so "A&B" becomes "A&amp;B";
            // domain and identifier type come from fixed lists and are passed unescaped.
            return new XmlEnvelope(SelectedDomain?.Name, SecurityElement.Escape(Email), SelectedIdentifierType, SecurityElement.Escape(Identifier),
                ToValue);
        }
    }
}
