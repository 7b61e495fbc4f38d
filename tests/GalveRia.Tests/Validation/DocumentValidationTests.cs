using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Calculations;
using Common;
using Data;
using Services.Export;
using SuccincT.Options;
using Unity;
using Validation.Contracts;
using Validation.FormulaLinkbase;
using Xunit;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// Document validation and the question whether to go on despite errors, as ValidationModule
    /// registers them among the modules they rest on. Both take the message service, which Mono
    /// can't load (WPF's MessageBoxResult), and the document is assembled for export (an editor
    /// document) before its rules run, so these run on Windows only; the results they list are
    /// followed under Mono in ValidationResultsTests.
    /// </summary>
    public class DocumentValidationTests
    {
        private static IUnityContainer CreateContainer()
        {
            var container = ValidationRulesTests.CreateContainer();
            JoinedModules.Initialize(new ValidationLinkbaseModule(container));
            JoinedModules.Initialize(new CalculationsModule(container));
            JoinedModules.Initialize(new ExportModule(container));
            return container;
        }

        [WindowsFact]
        public async Task ADocumentInAnUnknownFormatCultureIsRejectedBeforeAnyRuleRuns()
        {
            var container = CreateContainer();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            typeof(RatDocument).GetField("_formatCulture", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(document, "not a culture!");

            await Assert.ThrowsAsync<CultureNotFoundException>(() => container.Resolve<IDocumentValidationService>()
                .ValidateDocumentAsync(document, Option<ValidationConfigurationDisplayItem>.None(), new Progress<ProgressReportData>(), true));
        }

        [WindowsFact]
        public void ResultsWithoutErrorsLetTheExportGoOnWithoutAsking()
        {
            var results = new ValidationResultContainer(new[] { new global::Validation.Contracts.ValidationResult { Result = ValidationResultType.Pass } });

            Assert.True(CreateContainer().Resolve<IValidationMessageService>().ShouldContinueWithValidationErrors(results, "XBRL"));
        }
    }
}
