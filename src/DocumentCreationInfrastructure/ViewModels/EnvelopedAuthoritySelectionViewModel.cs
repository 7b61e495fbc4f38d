/*
 * Extends authority selection so that every authority change also asks the factory for an XML
 * envelope form, keyed by the authority's UniqueId. Whatever the factory returns, null or not,
 * becomes XmlEnvelope. Its setter keeps IsXmlEnvelopeRequired in step, and TryGetXmlEnvelope reads
 * that flag to give callers an optional envelope.
 */
using Data;
using DocumentCreationInfrastructure.Services;
using DocumentCreationInfrastructure.Validators;
using EnsureThat;
using SuccincT.Options;

namespace DocumentCreationInfrastructure.ViewModels
{
    public class EnvelopedAuthoritySelectionViewModel : AuthoritySelectionViewModel, IEnvelopedAuthoritySelectionViewModel
    {
        private readonly IXmlEnvelopeViewModelFactory _xmlEnvelopeViewModelFactory;

        private bool _isXmlEnvelopeRequired;

        private XmlEnvelopeViewModel _xmlEnvelope;

        public EnvelopedAuthoritySelectionViewModel(IXmlEnvelopeViewModelFactory xmlEnvelopeViewModelFactory)
        {
            Ensure.That(xmlEnvelopeViewModelFactory, nameof(xmlEnvelopeViewModelFactory)).IsNotNull();

            _xmlEnvelopeViewModelFactory = xmlEnvelopeViewModelFactory;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selected authority requires an XML envelope.
        /// </summary>
        /// <value><c>true</c> if an XML envelope is required; otherwise, <c>false</c>.</value>
        public bool IsXmlEnvelopeRequired
        {
            get => _isXmlEnvelopeRequired;
            set => this.SetValue(ref _isXmlEnvelopeRequired, value);
        }

        public XmlEnvelopeViewModel XmlEnvelope
        {
            get => _xmlEnvelope;
            private set
            {
                // When SetAndValidateValue returns false, the flag keeps its old value; otherwise
                // it becomes true for a created envelope and false for null.
                if (!SetAndValidateValue(ref _xmlEnvelope, value))
                    return;

                IsXmlEnvelopeRequired = _xmlEnvelope != null;
            }
        }

        public Option<XmlEnvelopeViewModel> TryGetXmlEnvelope()
        {
            return IsXmlEnvelopeRequired
                ? Option<XmlEnvelopeViewModel>.Some(XmlEnvelope)
                : Option<XmlEnvelopeViewModel>.None();
        }

        protected override void SetSelectedAuthority(TaxonomySelectorItem value)
        {
            base.SetSelectedAuthority(value);

            // Runs after the base method, so the authority is already stored and validated; a
            // cleared authority sends a null id to the factory. Changing the jurisdiction also
            // reaches here, because it resets the authority.
            XmlEnvelope = _xmlEnvelopeViewModelFactory.TryCreate(value?.UniqueId);
        }
    }
}
