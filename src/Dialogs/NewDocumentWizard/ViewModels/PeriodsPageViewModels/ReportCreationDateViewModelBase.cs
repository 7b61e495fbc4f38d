/*
 * Base for view models that own a report date container and keep its date in step with the
 * wizard's chosen template. The constructor subscribes to template-changed and wizard-confirmed
 * events through the Prism event aggregator. A template change sets the container's date either
 * from the template's own report date or from its default current-period end date. Confirmation
 * drops both subscriptions, and only a confirmed wizard hands this object to the wizard service to
 * copy its data out. Errors raised by the container also re-run this view model's validation, so
 * the page's validity follows the child.
 */
using System;
using System.Linq;
using System.Windows;
using Common.ViewModelInfrastructure;
using Data;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using EnsureThat;
using Prism.Events;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public abstract class ReportCreationDateViewModelBase : ValidatableViewModel
    {
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly IPeriodsService _periodsService;
        private readonly IAuthorSettings _authorSettings;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Derived classes assign this through the protected setter. The template handler uses it
        /// without a null check, so it must be set before any TemplateChangedEvent arrives.
        /// </summary>
        private ReportDateViewModelBase _reportDateContainer;

        protected ReportCreationDateViewModelBase(
            IPeriodsService periodsService,
            IAuthorSettings authorSettings,
            INewDocumentWizardService newDocumentWizardService,
            IEventAggregator eventAggregator)
        {
             Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
             Ensure.That(periodsService, "periodsService").IsNotNull();
             Ensure.That(authorSettings, "authorSettings").IsNotNull();
             Ensure.That(newDocumentWizardService, "newDocumentWizardService").IsNotNull();

            _eventAggregator = eventAggregator;
            _periodsService = periodsService;
            _authorSettings = authorSettings;
            _newDocumentWizardService = newDocumentWizardService;
            AttachHandlers();
        }

        /// <summary>
        /// Seeds the container with the service's default report date and the author's default
        /// format culture. Call it only after ReportDateContainer has been assigned.
        /// </summary>
        protected void InitializeReportDateContainerProperties()
        {
            ReportDateContainer.ReportDate = _periodsService.GetDefaultReportDate();
            ReportDateContainer.ReportFormatCulture = _authorSettings.DefaultFormatCulture;
        }

        private void AttachHandlers()
        {
            // The filter drops null templates, so the handler can read template members directly.
            // Passing false for keepSubscriberReferenceAlive makes the aggregator hold this
            // subscriber weakly.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnWizardTemplateChangedEventPublished, ThreadOption.PublisherThread, false, t => t != null);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        public ReportDateViewModelBase ReportDateContainer
        {
            get { return _reportDateContainer; }
            protected set
            {
                _reportDateContainer = value;
                if (_reportDateContainer != null)
                {
                    // The weak subscription lets the container's ErrorsChanged reach this object
                    // without the container keeping it alive.
                    WeakEventManager<ValidatableViewModel, EventArgs>.AddHandler(
                        _reportDateContainer, nameof(ErrorsChanged), OnReportDateContainerErrorsChanged);
                }
            }
        }

        private void OnWizardTemplateChangedEventPublished(IRatDocument template)
        {
            // An explicit template report date takes precedence. Otherwise the date comes from the
            // default instant end-date period in the current-period category. If no such period
            // exists, the report date is left unchanged.
            if (template.ReportDate != null)
            {
                ReportDateContainer.ReportDate = _periodsService.GetReportDateFromTemplateReportDate(template.ReportDate.Value);
            }
            else
            {
                var defaultPeriod = template.Periods.FirstOrDefault(p =>
                    p.IsDefault &&
                    p.Type == PeriodType.Instant &&
                    p.Role == PeriodRole.EndDate &&
                    p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId);
                if (defaultPeriod != null)
                {
                    // The matched period's StartDate goes through the same conversion as an
                    // explicit template date.
                    ReportDateContainer.ReportDate = _periodsService.GetReportDateFromTemplateReportDate(defaultPeriod.StartDate);
                }
            }
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            // Both subscriptions are removed on either outcome, so no later template or
            // confirmation event reaches this view model.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnWizardTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);

            if (!isConfirmed)
            {
                return;
            }
            _newDocumentWizardService.FillReportCreationDateViewModelBaseData(this);
        }

        private void OnReportDateContainerErrorsChanged(object sender, EventArgs __)
        {
            // Revalidates this whole view model whenever the contained date view model's errors
            // change.
            ValidateAllAsync();
        }
    }
}
