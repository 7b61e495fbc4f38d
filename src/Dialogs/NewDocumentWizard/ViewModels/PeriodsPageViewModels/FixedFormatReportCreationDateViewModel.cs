/*
 * Builds the fixed-format report creation date page. The constructor checks its dependencies,
 * creates a report date container from the injected factory, runs the base setup of the
 * container's properties, and then subscribes to wizard events. While subscribed, each non-null
 * selected entry point copies its start and end dates onto the container, so the container follows
 * the taxonomy's date range. Any wizard confirmation event, accepted or cancelled, removes both
 * subscriptions. Validation uses the fixed-format creation date validator.
 */
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using FluentValidation;
using Prism.Events;
using System;
using Data;
using EnsureThat;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public sealed class FixedFormatReportCreationDateViewModel : ReportCreationDateViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Func<FixedFormatReportDateViewModel> _reportDateFactory;

        public FixedFormatReportCreationDateViewModel(IPeriodsService periodsService, IAuthorSettings authorSettings, INewDocumentWizardService newDocumentWizardService, IEventAggregator eventAggregator, Func<FixedFormatReportDateViewModel> reportDateFactory)
            : base(periodsService, authorSettings, newDocumentWizardService, eventAggregator)
        {
            EnsureThat.Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            EnsureThat.Ensure.That(reportDateFactory, nameof(reportDateFactory)).IsNotNull();

            _eventAggregator = eventAggregator;
            _reportDateFactory = reportDateFactory;

            // The container must exist before the handlers are attached, because the entry point
            // handler writes straight into ReportDateContainer.
            InitializeMembers();
            AttachHandlers();
        }

        private void InitializeMembers()
        {
            ReportDateContainer = _reportDateFactory.Invoke();
            InitializeReportDateContainerProperties();
        }

        private void AttachHandlers()
        {
            // The filter drops null entry points, so the handler can read dates without a null
            // check. PublisherThread runs the handler on the publishing thread, and false keeps
            // only a weak reference to this subscriber.
            _eventAggregator.GetEvent<SelectedEntryPointChangedEvent>().Subscribe(OnSelectedEntryPointChangedEventPublished, ThreadOption.PublisherThread, false, SelectedEntryPointChangedEventFilter);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private bool SelectedEntryPointChangedEventFilter(TaxonomySelectorItem taxonomyEntryPoint)
        {
            return taxonomyEntryPoint != null;
        }

        private void OnSelectedEntryPointChangedEventPublished(TaxonomySelectorItem taxonomyEntryPoint)
        {
            ReportDateContainer.TaxonomyStartDate = taxonomyEntryPoint.StartDate;
            ReportDateContainer.TaxonomyEndDate = taxonomyEntryPoint.EndDate;
        }

        private void OnIsWizardConfirmedEventPublished(bool isWizardConfirmed)
        {
            // The bool is not checked, so cancelling the wizard detaches the handlers just as
            // confirming it does.
            _eventAggregator.GetEvent<SelectedEntryPointChangedEvent>().Unsubscribe(OnSelectedEntryPointChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
        }

        protected override IValidator GetValidator()
        {
            return new FixedFormatReportCreationDateViewModelValidator();
        }
    }
}
