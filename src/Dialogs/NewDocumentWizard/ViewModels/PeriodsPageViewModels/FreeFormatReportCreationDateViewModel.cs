/*
 * Builds the free-format report creation date page. It checks the date factory, creates the
 * container and runs the base setup of its properties, and it uses the free-format creation date
 * validator. Unlike the fixed-format page, this class subscribes to no entry point events itself,
 * so it does not copy taxonomy start and end dates onto the container.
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
    public sealed class FreeFormatReportCreationDateViewModel : ReportCreationDateViewModelBase
    {
        private readonly Func<FreeFormatReportDateViewModel> _reportDateFactory;

        public FreeFormatReportCreationDateViewModel(IPeriodsService periodsService, IAuthorSettings authorSettings, INewDocumentWizardService newDocumentWizardService, IEventAggregator eventAggregator, Func<FreeFormatReportDateViewModel> reportDateFactory)
            : base(periodsService, authorSettings, newDocumentWizardService, eventAggregator)
        {
            EnsureThat.Ensure.That(reportDateFactory, nameof(reportDateFactory)).IsNotNull();

            _reportDateFactory = reportDateFactory;

            // Runs in the constructor, after the factory field is set, because InitializeMembers
            // calls that factory.
            InitializeMembers();
        }

        private void InitializeMembers()
        {
            ReportDateContainer = _reportDateFactory.Invoke();
            InitializeReportDateContainerProperties();
        }

        protected override IValidator GetValidator()
        {
            return new FreeFormatReportCreationDateViewModelValidator();
        }
    }
}
