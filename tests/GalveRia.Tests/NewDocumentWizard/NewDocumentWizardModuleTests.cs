/*
 * Initialises the document creation module and then the new document wizard module into one
 * container, and checks two things they register. The first is the periods service, which moves a
 * template's report date into the current year. The second is the report name page together with
 * its validator. The page test first brings in the joined services and the refresh links, document
 * segment and presentation modules into the same container.
 */
using System;
using Dialogs.NewDocumentWizard;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using DocumentCreationInfrastructure;
using RefreshLinks;
using Services.Presentation;
using Unity;
using Xunit;

namespace GalveRia.Tests.NewDocumentWizard
{
    /// <summary>
    /// The wizard's periods service and its report name page as NewDocumentWizardModule registers
    /// them. The wizard's pages and the periods it lists are view models (their base reads
    /// Application.Current), so the page test runs on Windows only.
    /// </summary>
    public class NewDocumentWizardModuleTests
    {
        [Fact]
        public void ATemplatesReportDateMovesToThisYearAndTheTwentyNinthOfFebruaryOnlyToALeapYear()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new DocumentCreationInfrastructureModule(container));
            JoinedModules.Initialize(new NewDocumentWizardModule(container));
            var periods = container.Resolve<IPeriodsService>();
            // The year is read from the clock, so the expected dates follow the year in which the
            // test runs.
            var year = DateTime.Now.Year;

            Assert.Equal(new DateTime(year, 6, 30), periods.GetReportDateFromTemplateReportDate(new DateTime(2019, 6, 30)));
            // 29 February 2020 becomes 29 February in a leap year and 28 February otherwise: in
            // 2024 it stays the 29th, in 2023 it becomes the 28th.
            Assert.Equal(new DateTime(year, 2, DateTime.IsLeapYear(year) ? 29 : 28), periods.GetReportDateFromTemplateReportDate(new DateTime(2020, 2, 29)));
        }
        [WindowsFact]
        public void TheReportNamePageRefusesAnEmptyNameAndAcceptsAGivenOne()
        {
            // Every module is initialised into this one container, and the wizard module comes
            // last.
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new RefreshLinksModule(container));
            JoinedModules.InitializeDocumentSegments(container);
            JoinedModules.Initialize(new PresentationServicesModule(container));
            JoinedModules.Initialize(new DocumentCreationInfrastructureModule(container));
            JoinedModules.Initialize(new NewDocumentWizardModule(container));
            var page = container.Resolve<ReportNameViewModel>();

            page.ReportName = string.Empty;
            // A new validator checks the page each time. An empty name fails and a non-empty name
            // passes.
            Assert.False(new ReportNameViewModelValidator().Validate(page).IsValid);

            page.ReportName = "Annual report";
            Assert.True(new ReportNameViewModelValidator().Validate(page).IsValid);
        }
    }
}
