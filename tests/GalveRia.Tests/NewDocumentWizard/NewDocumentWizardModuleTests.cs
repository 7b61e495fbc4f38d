using System;
using Dialogs.NewDocumentWizard;
using Dialogs.NewDocumentWizard.Interfaces;
using DocumentCreationInfrastructure;
using Unity;
using Xunit;

namespace GalveRia.Tests.NewDocumentWizard
{
    /// <summary>
    /// The wizard's periods service as NewDocumentWizardModule registers it. The wizard's pages and
    /// the periods it lists are view models (their base reads Application.Current), so the pages'
    /// validators and the period list can't be followed under Mono.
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
            var year = DateTime.Now.Year;

            Assert.Equal(new DateTime(year, 6, 30), periods.GetReportDateFromTemplateReportDate(new DateTime(2019, 6, 30)));
            Assert.Equal(new DateTime(year, 2, DateTime.IsLeapYear(year) ? 29 : 28), periods.GetReportDateFromTemplateReportDate(new DateTime(2020, 2, 29)));
        }
    }
}
