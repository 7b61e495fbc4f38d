namespace Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Common;

    using DocumentCreationInfrastructure.Contracts;

    using EnsureThat;

    using Interfaces;

    using Prism.Events;

    using Properties;

    using Tagging.Contracts.Scales;

    /// <summary>
    ///     Represents view model of the <see cref="DefaultsView" /> for fixed format based document.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose", Justification = "Reviewed.")]
    public sealed class FixedFormatDefaultsViewModel : DefaultsViewModelBase
    {
        /// <summary>
        /// Seeded from the application settings when the instance is built, so a later settings
        /// change does not affect an open wizard.
        /// </summary>
        private bool _shouldAutomateTemplateTotalsAndSubtotals =
            CommonAppSettings.Current.AutomateTemplateTotalsAndSubtotals;

        /// <summary>
        ///     Gets the scale label displayed in the view.
        /// </summary>
        /// <remarks>
        ///     Should not contain invalid chars like newline "\r, \n" -> environment to guarantee fonts have no break.
        /// </remarks>
        /// <value>
        ///     The scale label.
        /// </value>
        public override String ScaleLabel
        {
            // Fixed at construction from resources; the label is meant to show on one line, so the
            // resource text should hold no line breaks.
            get;
        } = Resources.NewDocumentWizardViewSelectedScaleFixedFormatLabelText;

        /// <summary>
        ///     Gets the scale error message displayed in the view.
        /// </summary>
        /// <value>
        ///     The scale error message.
        /// </value>
        public override String ScaleErrorMessage
        {
            get;
        } = Resources.NewDocumentWizardViewStatedAccuracyErrorMessage;

        /// <summary>
        /// Gets a value indicating whether the selected document is fixed format.
        /// </summary>
        /// <value>
        /// <c>true</c> if the document is a fixed format; otherwise, <c>false</c>.
        /// </value>
        public override Boolean IsFixedFormatDocument
        {
            // Always true for this class; views use it to show fixed format only controls.
            get;
        } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedFormatDefaultsViewModel"/> class.
        /// </summary>
        public FixedFormatDefaultsViewModel(
            IDefaultValuesService defaultValuesService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            IDataObjectScalesService dataObjectScalesService)
            : base(defaultValuesService, eventAggregator, newDocumentWizardService, dataObjectScalesService)
        {
        }

        /// <summary>
        /// Gets the destination scale tool tip title.
        /// </summary>
        /// <value>
        /// The destination scale tool tip title.
        /// </value>
        public override String DestinationScaleToolTipTitle { get { return Resources.FixedFormatDefaultViewDestinationScaleToolTipTitle; } }

        /// <summary>
        /// Gets the destination scale tool tip description.
        /// </summary>
        /// <value>
        /// The destination scale tool tip description.
        /// </value>
        public override String DestinationScaleToolTipDescription { get { return Resources.FixedFormatDefaultViewDestinationScaleToolTipDescription; } }

        /// <summary>
        /// Gets or sets a value indicating whether totals and subtotals should be automated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if totals and subtotals should be automated; otherwise, <c>false</c>.
        /// </value>
        public Boolean ShouldAutomateTemplateTotalsAndSubtotals
        {
            get
            {
                return _shouldAutomateTemplateTotalsAndSubtotals;
            }

            set
            {
                // SetValue, not SetAndValidateValue, so toggling this option never runs
                // validation.
                SetValue(ref _shouldAutomateTemplateTotalsAndSubtotals, value);
            }
        }
    }
}
