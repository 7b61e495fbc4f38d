/*
 * Runs the new-document wizard inside a child Unity container and gathers the answers into one
 * DocumentInformation, which it returns when the user confirms and null otherwise.
 * ShowNewDocumentWizard resets the shared _documentInformation and _documentType, builds a child
 * container whose taxonomy service, page parts and pages depend on the document type, resolves the
 * wizard view model and raises the interaction request. Each Fill method copies one page part's
 * values into the same DocumentInformation. Order matters: _documentInformation is null until
 * ShowNewDocumentWizard runs, and the authority and taxonomy Fill methods read ReportType and
 * IsXbrlOutputRequired, which the report-type and XBRL Fill methods write.
 */
namespace Dialogs.NewDocumentWizard.Services
{
    using System;
    using System.Linq;
    using Common;
    using Common.Extensions;
    using Data;
    using Data.Enums;
    using DocumentCreationInfrastructure.Contracts.Models;
    using EnsureThat;
    using Events;
    using Interfaces;
    using Unity;
    using Unity.Lifetime;
    using Unity.Resolution;
    using Omu.ValueInjecter;
    using Prism.Events;
    using Prism.Interactivity.InteractionRequest;
    using global::Services.Presentation.Contracts;
    using SuccincT.Options;
    using ViewModels;
    using ViewModels.DefaultsPageViewModels;
    using ViewModels.EntityPageViewModels;
    using ViewModels.PeriodsPageViewModels;
    using ViewModels.ReportPageViewModels;

    /// <summary>
    /// Holds the state of one wizard run at a time, because every Fill method writes into the
    /// fields set by the latest ShowNewDocumentWizard call.
    /// </summary>
    internal class NewDocumentWizardService : INewDocumentWizardService
    {
        private readonly IPeriodsService _periodsService;
        private readonly IUnityContainer _unityContainer;
        private readonly IApplicationModeState _applicationModeState;
        /// <summary>
        /// Replaced at the start of each run, so a run never inherits the previous run's answers.
        /// </summary>
        private DocumentInformation _documentInformation;
        /// <summary>
        /// Chooses between fixed-format and free-format registrations and sets the BlankDPM-only
        /// steps in the Fill methods.
        /// </summary>
        private NewDocumentWizardDocumentType _documentType;

        public NewDocumentWizardService(
            IPeriodsService periodsService,
            IUnityContainer unityContainer,
            IApplicationModeState applicationModeState)
        {
            // EnsureThat throws on a null dependency here, so the methods below never check these
            // fields for null.
            Ensure.That(periodsService, nameof(periodsService)).IsNotNull();
            Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            _periodsService = periodsService;
            _unityContainer = unityContainer;
            _applicationModeState = applicationModeState;
        }

        public DocumentInformation ShowNewDocumentWizard(
            InteractionRequest<Confirmation> request,
            NewDocumentWizardDocumentType documentType,
            string description)
        {
            // A new instance per call, so a DocumentInformation returned by an earlier run is not
            // changed by this one.
            _documentInformation = new DocumentInformation();
            _documentType = documentType;

            // Disposing the child container at the end of the run also drops its registrations and
            // the singletons created for this wizard, so each run starts with fresh pages.
            using (var childContainer = CreateChildContainer())
            {
                var wizardViewModel = GetNewDocumentWizardDialogViewModel(childContainer, description);

                // Preset before the dialog opens because fixed-format runs need
                // ReportType.FixedFormat, which FillAuthorityViewModelData and
                // IsFreeFormatDocumentWithoutXbrlOutput check.
                if (_documentType == NewDocumentWizardDocumentType.BlankDPM)
                {
                    _documentInformation.ReportType = ReportType.FixedFormat;
                }

                // Only a confirmed dialog returns the collected answers; any other outcome falls
                // through to the cancellation path.
                if (RaiseRequest(wizardViewModel, request))
                {
                    return _documentInformation;
                }

                // A wizard closed by its window's button was never cancelled: its parts are told
                // now, so none stays subscribed and fills in a later wizard's answers.
                _unityContainer.Resolve<IEventAggregator>().GetEvent<IsWizardConfirmedEvent>().Publish(false);
                // Null tells the caller that no document should be created.
                return null;
            }
        }

        public void FillReportNameViewModelData(ReportNameViewModel viewModel)
        {
            // In data capture mode the report name comes from the entity name in
            // FillEntityViewModelData instead, so this page's value is ignored.
            if (_applicationModeState.ApplicationMode == ApplicationMode.DataCapture)
            {
                return;
            }

            _documentInformation.ReportName = viewModel.ReportName.Trim();
        }

        /// <summary>
        /// Picks exactly one report type, giving blank priority over from-document and
        /// from-document priority over template.
        /// </summary>
        public void FillReportTypesViewModelData(ReportTypesViewModel viewModel)
        {
            if (viewModel.IsBlankReport)
            {
                // For example, if both IsBlankReport and IsFromDocumentReport are true, the result
                // is FreeFormatBlank and Document stays unset.
                _documentInformation.ReportType = ReportType.FreeFormatBlank;

                return;
            }

            if (viewModel.IsFromDocumentReport)
            {
                _documentInformation.ReportType = ReportType.FromDocument;
                _documentInformation.Document = viewModel.FromDocument;

                return;
            }

            // Reached when neither flag is set, so the template choice is the fallback.
            _documentInformation.ReportType = ReportType.FromTemplate;
            _documentInformation.SelectedTemplateName = viewModel.SelectedTemplate;
            _documentInformation.Template = viewModel.Template;
        }

        public void FillXbrlDefaultAuthorityViewModelData(XbrlDefaultAuthorityViewModel viewModel)
        {
            _documentInformation.IsXbrlOutputRequired = viewModel.IsXbrlOutputRequired;
        }

        public void FillAuthorityViewModelData(AuthorityViewModel viewModel)
        {
            // A free-format report without XBRL output keeps jurisdiction and authority unset;
            // this depends on IsXbrlOutputRequired having been filled first.
            if (IsFreeFormatDocumentWithoutXbrlOutput())
            {
                return;
            }

            // A fixed-format report is recorded as needing XBRL output whatever the XBRL page
            // held.
            if (_documentInformation.ReportType == ReportType.FixedFormat)
            {
                _documentInformation.IsXbrlOutputRequired = true;
            }

            // With nothing selected, the null-conditional skips the whole chain, including the
            // option conversion.
            _documentInformation.JurisdictionId = viewModel.SelectedJurisdiction?.UniqueId.AsStringOption();
            _documentInformation.AuthorityId = viewModel.SelectedAuthority?.UniqueId.AsStringOption();
        }

        public void FillTaxonomyEntryPointViewModelData(TaxonomyEntryPointViewModel viewModel)
        {
            // Same skip rule as the authority page: the entry point only matters when XBRL output
            // is produced.
            if (IsFreeFormatDocumentWithoutXbrlOutput())
            {
                return;
            }

            _documentInformation.SelectedEntryPoint = viewModel.SelectedEntryPoint;
        }

        public void FillTaxonomyExtensionViewModelData(TaxonomyExtensionViewModel viewModel)
        {
            // Skipped for free-format documents without XBRL, leaving the extension URI unset.
            if (IsFreeFormatDocumentWithoutXbrlOutput())
            {
                return;
            }

            _documentInformation.TaxonomyExtensionUri = viewModel.TaxonomyExtensionUri.AsStringOption();
        }

        public void FillImportTaxonomyExtensionViewModelData(ImportTaxonomyExtensionViewModel viewModel)
        {
            // Skipped for free-format documents without XBRL, leaving the import path unset.
            if (IsFreeFormatDocumentWithoutXbrlOutput())
            {
                return;
            }

            _documentInformation.ImportTaxonomyExtensionDocumentPath = viewModel.SelectedDocumentPath.AsStringOption();
        }

        public void FillReportCreationDateViewModelBaseData(ReportCreationDateViewModelBase viewModel)
        {
            // With no date chosen, today's date is used so later period calculations always have a
            // date.
            _documentInformation.ReportDate = viewModel.ReportDateContainer.ReportDate ?? DateTime.Today;

            // BlankDPM runs get their periods from the periods service here, based on the report
            // date, with Annual frequency, both numeric arguments zero and an empty string.
            if (_documentType == NewDocumentWizardDocumentType.BlankDPM)
            {
                // Each result is copied into a Period and stored as a read-only list.
                _documentInformation.Periods = _periodsService.GetPeriods(
                                    0,
                                    0,
                                    _documentInformation.ReportDate,
                                    Frequency.Annual,
                                    string.Empty).Select(PeriodViewModelToPeriod).ToList().AsReadOnly();
            }
        }

        public void FillReportPeriodsViewModelData(ReportPeriodsViewModel viewModel)
        {
            // True gives ForThePeriodEnding and false gives AsAt.
            _documentInformation.PeriodsMode = viewModel.IsForPeriodEnding
                                                   ? PeriodsMode.ForThePeriodEnding
                                                   : PeriodsMode.AsAt;
            _documentInformation.Frequency = viewModel.SelectedFrequency;
            _documentInformation.ComparativePeriodsCount = viewModel.ComparativePeriodsCount;

            // ToList takes a snapshot, so later changes to the view model's Periods collection do
            // not reach the stored list.
            _documentInformation.Periods = viewModel.Periods.Select(PeriodViewModelToPeriod).ToList().AsReadOnly();
        }

        public void FillEntityViewModelData(EntityViewModel viewModel)
        {
            // The counterpart of the early return in FillReportNameViewModelData: data capture
            // mode names the report after the trimmed entity name.
            if (_applicationModeState.ApplicationMode == ApplicationMode.DataCapture)
            {
                _documentInformation.ReportName = viewModel.EntityName.Trim();
            }

            _documentInformation.EntityName = viewModel.EntityName.Trim();
            _documentInformation.EntityIdentifier = viewModel.EntityIdentifier.Trim();

            // Country and scheme are only read in extended mode; otherwise they keep whatever
            // value they had.
            if (!viewModel.IsExtendedMode)
            {
                return;
            }

            // Cloning keeps the stored country and scheme separate from the instances selected in
            // the view model. A missing selection stores null.
            _documentInformation.Country = (Country)viewModel.SelectedCountry?.Clone();
            _documentInformation.Scheme = (EntityScheme)viewModel.SelectedScheme?.Clone();
        }

        public void FillDefaultsViewModelBaseData(DefaultsViewModelBase viewModel)
        {
            _documentInformation.DestinationScale = viewModel.SelectedDestinationScale;
            // With no source scale selected, the default scale from the application settings is
            // used.
            _documentInformation.SourceScale = viewModel.SelectedSourceScale ??
                                               Scale.GetScale(CommonAppSettings.Current.DefaultSourceScale);
            _documentInformation.CurrencyUnit = viewModel.SelectedCurrency.Currency.Numerator.Value;

            // Matches on the runtime type: fixed-format defaults add the totals option,
            // free-format defaults add the taxonomy section choices, and any other subclass sets
            // only the three common values.
            switch (viewModel)
            {
                case FixedFormatDefaultsViewModel viewModelAsFixed:
                    _documentInformation.ShouldAutomateTemplateTotalsAndSubtotals =
                        viewModelAsFixed.ShouldAutomateTemplateTotalsAndSubtotals;
                    break;
                case FreeFormatDefaultsViewModel viewModelAsFreeFormat:
                    TaxonomySectionsOptionsViewModel taxonomySectionsOptionsViewModel =
                        viewModelAsFreeFormat.TaxonomySectionsOptionsViewModel;
                    _documentInformation.IsStatementOfFinancialPositionCurrentNonCurrent =
                        taxonomySectionsOptionsViewModel.IsStatementOfFinancialPositionCurrentNonCurrent;
                    _documentInformation.IsStatementOfProfitAndLossDisclosedSeparately =
                        taxonomySectionsOptionsViewModel.IsStatementOfProfitAndLossDisclosedSeparately;
                    _documentInformation.IsProfitOrLossFunction =
                        taxonomySectionsOptionsViewModel.IsProfitOrLossFunction;
                    _documentInformation.IsOtherComprehensiveIncomeNetOfTax =
                        taxonomySectionsOptionsViewModel.IsOtherComprehensiveIncomeNetOfTax;
                    _documentInformation.IsStatementOfCashFlowsDirect =
                        taxonomySectionsOptionsViewModel.IsStatementOfCashFlowsDirect;
                    break;
            }
        }

        /// <summary>
        /// Virtual so a subclass can register a different taxonomy service. The
        /// container-controlled lifetime gives one instance per child container, so one per wizard
        /// run.
        /// </summary>
        protected virtual void RegisterNewDocumentWizardTaxonomyService(IUnityContainer childContainer)
        {
            if (_documentType == NewDocumentWizardDocumentType.BlankDPM)
            {
                childContainer.RegisterType<INewDocumentWizardTaxonomyService, NewDocumentWizardFixedFormatTaxonomyService>(
                    new ContainerControlledLifetimeManager());

                return;
            }

            childContainer.RegisterType<INewDocumentWizardTaxonomyService, NewDocumentWizardFreeFormatTaxonomyService>(
                new ContainerControlledLifetimeManager());
        }

        private IUnityContainer CreateChildContainer()
        {
            // The child container can still resolve everything registered in the parent, while the
            // registrations added below stay local to this run.
            var childContainer = _unityContainer.CreateChildContainer();

            RegisterNewDocumentWizardTaxonomyService(childContainer);
            RegisterPageParts(childContainer);
            RegisterPages(childContainer);

            return childContainer;
        }

        /// <summary>
        /// Registered as singletons within the child container, so every page that resolves a part
        /// gets the same instance the Fill methods later read.
        /// </summary>
        private void RegisterPageParts(IUnityContainer childContainer)
        {
            childContainer
                .RegisterType<ReportNameViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<ReportTypesViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<AuthorityViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<TaxonomyEntryPointViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<ReportingModuleViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<XbrlDefaultAuthorityViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<ReportPeriodsViewModel>(new ContainerControlledLifetimeManager());

            // The report-date and creation-date parts differ by format, so only one pair is
            // registered.
            if (_documentType == NewDocumentWizardDocumentType.BlankDPM)
            {
                RegisterFixedFormatPageParts(childContainer);

                return;
            }

            RegisterFreeFormatPageParts(childContainer);
        }

        private static void RegisterFreeFormatPageParts(IUnityContainer childContainer)
        {
            childContainer
                .RegisterType<TaxonomyExtensionViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<ImportTaxonomyExtensionViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<FreeFormatReportDateViewModel>(new ContainerControlledLifetimeManager())
                .RegisterType<FreeFormatReportCreationDateViewModel>(new ContainerControlledLifetimeManager());
        }

        private static void RegisterFixedFormatPageParts(IUnityContainer childContainer) => childContainer
            .RegisterType<FixedFormatReportDateViewModel>(new ContainerControlledLifetimeManager())
            .RegisterType<FixedFormatReportCreationDateViewModel>(new ContainerControlledLifetimeManager());

        /// <summary>
        /// Registers the four wizard pages for the format chosen by _documentType.
        /// </summary>
        private void RegisterPages(IUnityContainer childContainer)
        {
            if (_documentType == NewDocumentWizardDocumentType.BlankDPM)
            {
                RegisterFixedFormatPages(childContainer);

                return;
            }

            RegisterFreeFormatPages(childContainer);
        }

        /// <summary>
        /// Pages are registered by name under the resource page names. EntityPageViewModel is
        /// shared by both formats; the other three are free-format versions.
        /// </summary>
        private static void RegisterFreeFormatPages(IUnityContainer childContainer) => childContainer
            .RegisterType<IWizardPage, FreeFormatReportPageViewModel>(Properties.Resources.ReportPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, EntityPageViewModel>(Properties.Resources.EntityPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, FreeFormatPeriodsPageViewModel>(Properties.Resources.PeriodsPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, FreeFormatDefaultsPageViewModel>(Properties.Resources.DefaultsPageName,
                new ContainerControlledLifetimeManager());

        /// <summary>
        /// Uses the same four page names as the free-format set, so the same names map to the
        /// fixed-format views.
        /// </summary>
        private static void RegisterFixedFormatPages(IUnityContainer childContainer) => childContainer
            .RegisterType<IWizardPage, FixedFormatReportPageViewModel>(Properties.Resources.ReportPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, EntityPageViewModel>(Properties.Resources.EntityPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, FixedFormatPeriodsPageViewModel>(Properties.Resources.PeriodsPageName,
                new ContainerControlledLifetimeManager())
            .RegisterType<IWizardPage, FixedFormatDefaultsPageViewModel>(Properties.Resources.DefaultsPageName,
                new ContainerControlledLifetimeManager());

        /// <summary>
        /// Shows the wizard as the content of a confirmation and reports whether the user confirmed
        /// it.
        /// </summary>
        private static bool RaiseRequest(
            WizardBaseViewModel wizardViewModel,
            InteractionRequest<Confirmation> request)
        {
            // Stays false unless the callback runs before Raise returns, so a dialog closed
            // without confirming gives false.
            var isConfirmed = false;

            request.Raise(new Confirmation
            {
                Title = Properties.Resources.NewDocumentWizardViewCreateNewDocument,
                Content = wizardViewModel
            },
                confirmation =>
                {
                    // The callback is the only place the dialog's outcome is captured.
                    isConfirmed = confirmation.Confirmed;
                });

            return isConfirmed;
        }

        /// <summary>
        /// Blank and Template both resolve the free-format wizard and differ only in the
        /// fromTemplateTemplateName constructor override: empty for Blank, the caller's description
        /// for Template.
        /// </summary>
        private WizardBaseViewModel GetNewDocumentWizardDialogViewModel(IUnityContainer childContainer,
            string description)
        {
            WizardBaseViewModel wizardViewModel = null;

            switch (_documentType)
            {
                case NewDocumentWizardDocumentType.Blank:
                    wizardViewModel = childContainer.Resolve<FreeFormatNewReportWizardViewModel>(
                        new ParameterOverride("fromTemplateTemplateName", ""));
                    break;
                case NewDocumentWizardDocumentType.BlankDPM:
                    // Fixed-format runs need no override because the BlankDPM registrations
                    // already select the fixed-format parts.
                    wizardViewModel = childContainer.Resolve<FixedFormatNewReportWizardViewModel>();
                    break;
                case NewDocumentWizardDocumentType.Template:
                    wizardViewModel = childContainer.Resolve<FreeFormatNewReportWizardViewModel>(
                        new ParameterOverride("fromTemplateTemplateName",
                            description));
                    break;
            }

            return wizardViewModel;
        }

        /// <summary>
        /// True only for a non-fixed-format report without XBRL output; for example, FromTemplate
        /// with IsXbrlOutputRequired false gives true, so the authority and taxonomy pages are
        /// skipped.
        /// </summary>
        private bool IsFreeFormatDocumentWithoutXbrlOutput() =>
            _documentInformation.ReportType != ReportType.FixedFormat &&
            !_documentInformation.IsXbrlOutputRequired;

        private Period PeriodViewModelToPeriod(PeriodViewModel periodViewModel)
        {
            var period = new Period();

            // ValueInjecter copies the properties whose names and types match from the view model
            // into the new Period.
            period.InjectFrom(periodViewModel);

            return period;
        }
    }
}
