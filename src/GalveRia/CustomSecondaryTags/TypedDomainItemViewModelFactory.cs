/*
 * Builds TypedDomainItemViewModel instances from a domain item and its parent
 * CustomSecondaryTagsViewModel. The validation, current-document, data, time-stamp and
 * property-change-tracking services are injected once and stored. Every created view model
 * receives the same service instances, plus the factory itself as its first argument.
 */
using Common.ViewModelInfrastructure;
using Data;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Contracts.Versioning;
using EnsureThat;

namespace GalveRia.CustomSecondaryTags
{
    internal sealed class TypedDomainItemViewModelFactory : ITypedDomainItemViewModelFactory
    {
        private readonly IValidationService _validationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDataService _dataService;
        private readonly ITimeStampGenerator _timeStampGenerator;
        private readonly IPropertyChangeTracker<TypedDomainItemViewModel> _propertyChangeTracker;

        public TypedDomainItemViewModelFactory(
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            IDataService dataService,
            ITimeStampGenerator timeStampGenerator,
            IPropertyChangeTracker<TypedDomainItemViewModel> propertyChangeTracker)
        {
            // A null dependency throws here at construction time, so Create never passes a null
            // service.
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(timeStampGenerator, nameof(timeStampGenerator)).IsNotNull();
            Ensure.That(propertyChangeTracker, nameof(propertyChangeTracker)).IsNotNull();

            _validationService = validationService;
            _currentDocumentService = currentDocumentService;
            _dataService = dataService;
            _timeStampGenerator = timeStampGenerator;
            _propertyChangeTracker = propertyChangeTracker;
        }

        /// <summary>
        /// Neither argument is checked here; each call returns a new view model.
        /// </summary>
        public TypedDomainItemViewModel Create(ITypedDomainItem typedDomainItem, CustomSecondaryTagsViewModel parent)
        {
            // The factory passes itself in first, followed by the item, the validation service and
            // the parent, with the remaining services last, in the order the constructor expects.
            return new TypedDomainItemViewModel(
                this,
                typedDomainItem,
                _validationService,
                parent,
                _currentDocumentService,
                _dataService,
                _timeStampGenerator,
                _propertyChangeTracker);
        }
    }
}
