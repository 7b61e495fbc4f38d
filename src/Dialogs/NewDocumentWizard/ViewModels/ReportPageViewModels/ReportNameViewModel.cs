/*
 * Holds the report name entered on a wizard page and keeps it validated. The name starts from a
 * resource default. It is replaced with the trimmed title of each non-null template published on
 * TemplateChangedEvent. When IsWizardConfirmedEvent arrives, both subscriptions are removed first.
 * Only a confirmation of true then passes this instance to the wizard service, which reads the
 * final data from it.
 */
using System.Linq.Expressions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using EnsureThat;
using FluentValidation;
using JetBrains.Annotations;
using Prism.Events;
using GalaSoft.MvvmLight.CommandWpf;
using Services.Presentation.Contracts;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public sealed class ReportNameViewModel : ValidatableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly IApplicationModeState _applicationModeState;
        private string _reportName = Properties.Resources.NewDocumentWizardViewReportNameDefaultValue;

        public ReportNameViewModel(IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            IApplicationModeState applicationModeState)
        {
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(newDocumentWizardService, "newDocumentWizardService").IsNotNull();
            Ensure.That(applicationModeState, "applicationModeState").IsNotNull();
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;
            _applicationModeState = applicationModeState;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The filter drops null payloads, so when ReportTypesViewModel publishes a null
            // template the current name is kept.
            _eventAggregator.GetEvent<TemplateChangedEvent>()
                .Subscribe(OnTemplateChangedEventPublished, t => t != null);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>()
                .Subscribe(OnIsWizardConfirmedEventPublished);
        }

        [UsedImplicitly]
        public string ReportName
        {
            get { return _reportName; }
            // Every assignment, including the one made on a template change, runs validation
            // through the validator returned by GetValidator.
            set { SetAndValidateValue(ref _reportName, value); }
        }

        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        private void OnTemplateChangedEventPublished(IRatDocument template)
        {
            // Surrounding whitespace is removed, so a title of "  Annual Report " becomes "Annual
            // Report". An all-blank title yields an empty name, which then goes through validation
            // like any other value.
            ReportName = template.Title.Trim();
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            // Unsubscribing happens before the confirmation check, so a cancelled wizard also
            // stops receiving template changes.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            if (!isConfirmed)
            {
                return;
            }
            _newDocumentWizardService.FillReportNameViewModelData(this);
        }

        protected override IValidator GetValidator()
        {
            return new ReportNameViewModelValidator();
        }
    }
}
