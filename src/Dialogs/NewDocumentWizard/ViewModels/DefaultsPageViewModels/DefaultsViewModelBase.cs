namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using Validators;

    using Common.Extensions;
    using Common.ViewModelInfrastructure;

    using Data;

    using DocumentCreationInfrastructure.Contracts;

    using EnsureThat;

    using FluentValidation;

    using Interfaces;

    using Prism.Events;

    using Events;

    using Tagging.Contracts.Scales;

    /// <summary>
    ///     Base class for <see cref="DefaultsView" />
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public abstract class DefaultsViewModelBase : ValidatableViewModel
    {
        /// <summary>
        /// Gets the scale label displayed in the view.
        /// </summary>
        /// <remarks>
        /// Should not contain invalid chars like newline "\r, \n" -> environment to guarantee fonts have no break.
        /// </remarks>
        /// <value>
        ///     The scale label.
        /// </value>
        public abstract String ScaleLabel { get; }

        /// <summary>
        /// Gets the scale error message displayed in the view.
        /// </summary>
        /// <value>
        ///     The scale error message.
        /// </value>
        public abstract String ScaleErrorMessage { get; }

        /// <summary>
        /// Gets the destination scale tool tip title.
        /// </summary>
        /// <value>
        /// The destination scale tool tip title.
        /// </value>
        public abstract String DestinationScaleToolTipTitle { get; }

        /// <summary>
        /// Gets the destination scale tool tip description.
        /// </summary>
        /// <value>
        /// The destination scale tool tip description.
        /// </value>
        public abstract String DestinationScaleToolTipDescription { get; }

        /// <summary>
        /// Gets a value indicating whether the selected document is fixed format.
        /// </summary>
        /// <value>
        /// <c>true</c> if the document is a fixed format; otherwise, <c>false</c>.
        /// </value>
        public abstract Boolean IsFixedFormatDocument { get; }

        /// <summary>
        ///     Gets list of all currencies displayed in the view.
        /// </summary>
        /// <value>
        ///     The currencies.
        /// </value>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public ObservableCollection<CustomCurrency> Currencies { get; } = new ObservableCollection<CustomCurrency>();

        /// <summary>
        ///     Gets list of all scales displayed in the view.
        /// </summary>
        /// <value>
        ///     The scales.
        /// </value>
        public ObservableCollection<IScale> Scales { get; } = new ObservableCollection<IScale>();

        /// <summary>
        /// The four services are checked for null in the constructor and never reassigned.
        /// </summary>
        private readonly IDefaultValuesService _defaultValuesService;
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly IDataObjectScalesService _dataObjectScalesService;
        private CustomCurrency _selectedCurrency;
        private IScale _selectedDestinationScale;
        private IScale _selectedSourceScale;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultsViewModelBase" /> class.
        /// </summary>
        /// <param name="defaultValuesService">The default values service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="newDocumentWizardService">The new document wizard service.</param>
        /// <param name="dataObjectScalesService">The data object scales service.</param>
        protected DefaultsViewModelBase(
            IDefaultValuesService defaultValuesService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            IDataObjectScalesService dataObjectScalesService)
        {
            Ensure.That(defaultValuesService, nameof(defaultValuesService)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(newDocumentWizardService, nameof(newDocumentWizardService)).IsNotNull();
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();

            _defaultValuesService = defaultValuesService;
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;
            _dataObjectScalesService = dataObjectScalesService;

            // Currencies come before scales, and both are filled before handlers attach, so a
            // template event never finds empty lists.
            InitializeMembers();
            AttachHandlers();

            // Validation runs once at the end, after defaults are chosen, so the first state shown
            // already has its errors.
            ValidateAllAsync();
        }

        private void InitializeMembers()
        {
            InitializeCurrencies();
            InitializeScales();
        }

        private void InitializeScales()
        {
            // The first fill uses the scales without a taxonomy; a taxonomy change replaces the
            // list.
            Scales.AddRange(_dataObjectScalesService.GetDestinationScales());

            SelectedDestinationScale = GetDefaultScale();
            // The source scale comes from the service directly and need not be among the
            // destination scales listed.
            SelectedSourceScale = _dataObjectScalesService.GetDefaultSourceDataScale();
        }

        private void InitializeCurrencies()
        {
            // At least one currency is needed: GetDefaultCurrency falls back to First, which
            // throws on an empty list.
            Currencies.AddRange(_defaultValuesService.GetCurrencies());

            SelectedCurrency = GetDefaultCurrency();
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Subscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        /// <summary>
        /// Gets or sets the selected currency by user.
        /// </summary>
        /// <value>
        /// The selected currency.
        /// </value>
        public CustomCurrency SelectedCurrency
        {
            get
            {
                return _selectedCurrency;
            }

            set
            {
                SetAndValidateValue(ref _selectedCurrency, value);
            }
        }

        /// <summary>
        ///     Gets or sets the selected destination scale.
        /// </summary>
        /// <value>
        ///     The selected destination scale.
        /// </value>
        public IScale SelectedDestinationScale
        {
            get
            {
                return _selectedDestinationScale;
            }

            set
            {
                SetAndValidateValue(ref _selectedDestinationScale, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected source scale.
        /// </summary>
        /// <value>
        /// The selected source scale.
        /// </value>
        public IScale SelectedSourceScale
        {
            get
            {
                return _selectedSourceScale;
            }

            set
            {
                SetAndValidateValue(ref _selectedSourceScale, value);
            }
        }

        /// <inheritdoc />
        protected override IValidator GetValidator()
        {
            // A new validator is built on each call, so it holds no state between validations.
            return new DefaultsViewModelValidator();
        }

        private void OnTemplateChangedEventPublished(IRatDocument template)
        {
            // Templates without an entry point leave the current choices untouched.
            if (template == null || !template.AuthorSettings.EntryPointId.HasValue)
            {
                return;
            }

            // Matches on the numerator value of each currency unit; an unmatched code falls back
            // to the regional default.
            SelectedCurrency = Currencies.FirstOrDefault(с => с.Currency?.Numerator?.Value == template.AuthorSettings.DefaultCurrencyUnit) ??
                               GetDefaultCurrency();

            // Scales are matched by Value, not by reference, so an equal scale from another
            // instance still matches.
            SelectedDestinationScale = Scales.FirstOrDefault(s => s.Value == template.AuthorSettings.DefaultDestinationScale.Value) ??
                                       GetDefaultScale();

            // The source scale is looked up among destination scales; when none matches, the
            // service default is used.
            SelectedSourceScale = Scales.FirstOrDefault(s => s.Value == template.AuthorSettings.DefaultSourceDataScale.Value) ??
                                  _dataObjectScalesService.GetDefaultSourceDataScale();
        }

        private void OnSelectedTaxonomyChangedEventPublished(TaxonomySelectorItem taxonomyGroup)
        {
            // Clearing the list can make the bound selection drop out of the list until a scale is
            // picked below.
            Scales.Clear();
            Scales.AddRange(_dataObjectScalesService.GetDestinationScales(taxonomyGroup));

            // Contains uses the scale's equality; a selection still in the new list is kept.
            if (Scales.Contains(SelectedDestinationScale))
            {
                return;
            }

            // If FFS scale is selected but template applied/current document is ESEF based
            // only variable scale option is available.
            var applicableScale = Scales.OfType<IVariableScaleReference>().FirstOrDefault();

            // With no variable scale in the list, the service default is used even when it is not
            // in the list.
            SelectedDestinationScale = applicableScale ?? GetDefaultScale();
        }

        private void OnIsWizardConfirmedEventPublished(Boolean isConfirmed)
        {
            // All three handlers are removed first so the service call below runs without further
            // events.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Unsubscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);

            // A cancelled wizard only unsubscribes; its defaults are not passed on.
            if (!isConfirmed)
            {
                return;
            }

            _newDocumentWizardService.FillDefaultsViewModelBaseData(this);
        }

        private IScale GetDefaultScale()
        {
            return _dataObjectScalesService.GetDefaultDestinationScale();
        }

        private CustomCurrency GetDefaultCurrency()
        {
            // Prefers the currency of the current Windows region, then the first in the list; with
            // an empty list First throws InvalidOperationException.
            return Currencies.FirstOrDefault(c => c.Currency?.Numerator?.Value == RegionInfo.CurrentRegion.ISOCurrencySymbol) ?? Currencies.First();
        }
    }
}
