namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using DocumentCreationInfrastructure.Contracts;

    using EnsureThat;

    using Events;

    using Interfaces;

    using Prism.Events;

    using Properties;

    using global::Services.Presentation.Contracts;

    using Tagging.Contracts.Scales;

    /// <summary>
    ///     Represents view model of the <see cref="DefaultsView" /> for free format document.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public sealed class FreeFormatDefaultsViewModel : DefaultsViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IApplicationModeState _applicationModeState;
        /// <summary>
        /// Starts as true, so the options count as required until an
        /// IsXbrlOutputRequiredChangedEvent says otherwise.
        /// </summary>
        private Boolean _areTaxonomySectionsOptionsRequired = true;

        /// <summary>
        /// Gets the scale label displayed in the view.
        /// </summary>
        /// <value>
        /// The scale label.
        /// </value>
        public override String ScaleLabel { get; } = Resources.NewDocumentWizardViewSelectedScaleFreeFormatLabelText;

        /// <summary>
        /// Gets the scale error message displayed in the view.
        /// </summary>
        /// <value>
        /// The scale error message.
        /// </value>
        public override String ScaleErrorMessage { get; } = Resources.NewDocumentWizardViewMonetaryPresentationScaleErrorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeFormatDefaultsViewModel" /> class.
        /// </summary>
        public FreeFormatDefaultsViewModel(
            IDefaultValuesService defaultValuesService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            IDataObjectScalesService dataObjectScalesService,
            Func<TaxonomySectionsOptionsViewModel> taxonomySectionsOptionsViewModelFactory,
            IApplicationModeState applicationModeState)
            : base(defaultValuesService, eventAggregator, newDocumentWizardService, dataObjectScalesService)
        {
            // The base constructor checks the aggregator too, but it is checked again here because
            // this class keeps its own reference.
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            _eventAggregator = eventAggregator;
            _applicationModeState = applicationModeState;

            // The factory is invoked once; each instance owns its own options view model. A null
            // factory is not checked and would throw here.
            TaxonomySectionsOptionsViewModel = taxonomySectionsOptionsViewModelFactory.Invoke();

            // Subscribed after all fields are set, so an event raised right away finds the
            // aggregator and options model ready.
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // This subscription is never removed in this class, unlike the handlers of the base
            // class that are dropped when the wizard is confirmed.
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Subscribe(OnIsXbrlOutputRequiredChangedEventPublished);
        }

        /// <summary>
        /// Gets the destination scale tool tip title.
        /// </summary>
        /// <value>
        /// The destination scale tool tip title.
        /// </value>
        public override String DestinationScaleToolTipTitle { get { return Resources.FreeFormatDefaultViewDestinationScaleToolTipTitle; } }

        /// <summary>
        /// Gets the destination scale tool tip description.
        /// </summary>
        /// <value>
        /// The destination scale tool tip description.
        /// </value>
        public override String DestinationScaleToolTipDescription { get { return Resources.FreeFormatDefaultViewDestinationScaleToolTipDescription; } }

        /// <summary>
        /// Gets a value indicating whether the selected document is fixed format.
        /// </summary>
        /// <value>
        /// <c>true</c> if the document is a fixed format; otherwise, <c>false</c>.
        /// </value>
        public override Boolean IsFixedFormatDocument { get { return false; } }

        /// <summary>
        /// Gets the taxonomy sections options view model.
        /// </summary>
        public TaxonomySectionsOptionsViewModel TaxonomySectionsOptionsViewModel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the taxonomy sections options are required.
        /// </summary>
        public Boolean AreTaxonomySectionsOptionsRequired
        {
            get
            {
                return _areTaxonomySectionsOptionsRequired;
            }

            set
            {
                // Uses SetAndValidateValue, so turning XBRL output on or off revalidates the view
                // model.
                SetAndValidateValue(ref _areTaxonomySectionsOptionsRequired, value);
            }
        }

        /// <summary>
        /// Gets the current application mode.
        /// </summary>
        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        private void OnIsXbrlOutputRequiredChangedEventPublished(Boolean isXbrlOutputRequired)
        {
            // Mirrors the event value directly; false makes the taxonomy section options not
            // required.
            AreTaxonomySectionsOptionsRequired = isXbrlOutputRequired;
        }
    }
}
