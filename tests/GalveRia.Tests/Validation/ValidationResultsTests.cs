/*
 * Runs formula linkbase results through the internal converter and message resolver and checks
 * what the program would list. CreateDpmDocument makes a RatDocument without its constructor and
 * fills only the repositories and the DPM flag. Convert resolves the converter by name and passes
 * it the results, a false flag, that document and en-US culture. It then casts each converted
 * result back to the concrete ValidationResult. The other methods check the pass or fail type, the
 * message, the values filled into the expression, the delta, the anchor ids and the combined
 * taxonomy text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Data;
using Data.Interfaces;
using GalveRia.Tests.DocumentSegments;
using SuccincT.Options;
using Unity;
using Validation.Contracts;
using Validation.FormulaLinkbase.Contracts;
using Xunit;
using FormulaResult = Validation.FormulaLinkbase.Contracts.ValidationResult;
using Resources = Validation.Properties.Resources;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// Validation results and their messages as ValidationModule registers them: formula linkbase
    /// results are turned into the results the program lists (the converter and the message,
    /// taxonomy message and anchor resolvers it rests on are internal, so they are resolved and
    /// called by name). The document is the program's RatDocument as a DPM report with only its
    /// tags, tables and cells set (its constructor builds author settings that hold a WPF font).
    /// Asking whether to go on despite errors (ValidationMessageService) and validating a whole
    /// document (DocumentValidationService) take the message service, which Mono can't load
    /// (WPF's MessageBoxResult); see DocumentValidationTests.
    /// </summary>
    public class ValidationResultsTests
    {
        private const string Converter = "Validation.IValidationResultConverter";
        private const string TaxonomyMessages = "Validation.IEnrichedTaxonomyMessageResolver";

        /// <summary>
        /// GetUninitializedObject skips the constructor, so every field not set below keeps its
        /// default. DpmRuleExplosionTests uses the same document.
        /// </summary>
        internal static RatDocument CreateDpmDocument(IUnityContainer container)
        {
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            // The repositories come from the given container, so the document sees whatever that
            // container's modules registered.
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.XbrlTags), container.Resolve<IXbrlTagsRepository>());
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.TableReferences), container.Resolve<ITableReferencesRepository>());
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.TableCells), container.Resolve<ITableCellsRepository>());
            // The DPM flag has no setter, so the private field is written directly.
            typeof(RatDocument).GetField("_isDpmDocument", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(document, true);
            return document;
        }

        /// <summary>
        /// Each variable carries a single value, and its fact ids become the anchor ids of the
        /// result.
        /// </summary>
        private static VariableResolutionResult Variable(string name, string value, params string[] factIds) =>
            new VariableResolutionResult(name, factIds, new[] { value });

        /// <summary>
        /// Every result shares the rule id v0010_m, the pattern "$a = $b", the plain expression "a
        /// = b" and no Guid.
        /// </summary>
        private static FormulaResult Result(Severity severity, string label, string error, params AssertionResult[] assertions) =>
            new FormulaResult("v0010_m", assertions, severity, label, error, "$a = $b", "a = b", Option<Guid>.None());

        /// <summary>
        /// en-US culture fixes how numbers are formatted: 1200.5 is shown as "1,200.50".
        /// </summary>
        private static IReadOnlyList<global::Validation.Contracts.ValidationResult> Convert(IUnityContainer container, params FormulaResult[] results) =>
            ((IEnumerable<IValidationResult>)JoinedModules.Call(JoinedModules.ResolveInternal(container, Converter), Converter,
                "GetFormulaLinkbaseResultsInDisplayFormat", results.ToList().AsReadOnly(), false, CreateDpmDocument(container), CultureInfo.GetCultureInfo("en-US")))
            .Cast<global::Validation.Contracts.ValidationResult>().ToList();

        [Fact]
        public void AFailedFormulaRuleIsListedWithItsCellsValuesDeltaAndTaxonomyMessages()
        {
            // Variable a is backed by fact f1, while b has no fact. The delta is 1200.5.
            var failed = AssertionResult.Create(false, new[] { Variable("a", "1200.5", "f1"), Variable("b", "0") }, Option<decimal>.Some(1200.5m));

            var result = Convert(ValidationRulesTests.CreateContainer(), Result(Severity.Error, "label: Assets", "ERROR: mismatch", failed)).Single();

            Assert.Equal(ValidationResultType.FailBlocking, result.Result);
            Assert.Equal("v0010_m", result.Category);
            Assert.Equal($"[{Resources.FilingIndicatorFactName}] = [{Resources.FallbackDisplayValue}]", result.Message);
            // Only b is starred, because only b has no fact behind it. Values are formatted to two
            // decimals with grouping.
            Assert.Equal("1,200.50 = 0.00*", result.ExpressionWithValues);
            Assert.Equal("1,200.50", result.EvaluationResult);
            // Only f1 appears, since b has no fact id.
            Assert.Equal(new[] { "f1" }, result.AnchorIds);
            // The label and the error are each re-cased at their prefix ("label:" to "Label:",
            // "ERROR:" to "Error:") and joined by a blank line.
            Assert.Equal("Label: Assets" + Environment.NewLine + Environment.NewLine + "Error: mismatch",
                result.EnrichedTaxonomyMessages);
        }

        [Fact]
        public void EachAssertionFillsThePatternInTheFirstOnesVariableOrderAndAWarningDoesNotBlock()
        {
            var first = AssertionResult.Create(true, new[] { Variable("a", "1"), Variable("b", "1") }, Option<decimal>.None());
            // The second assertion lists b before a. The pattern still follows the first
            // assertion's order, so a=3 and b=4 give "3.00* = 4.00*".
            var second = AssertionResult.Create(false, new[] { Variable("b", "4"), Variable("a", "3") }, Option<decimal>.Some(-1m));

            var results = Convert(ValidationRulesTests.CreateContainer(), Result(Severity.Warning, null, null, first, second));

            Assert.Equal(ValidationResultType.Pass, results[0].Result);
            Assert.Equal(ValidationResultType.FailNonBlocking, results[1].Result);
            Assert.Equal(new[] { "1.00* = 1.00*", "3.00* = 4.00*" }, results.Select(r => r.ExpressionWithValues));
            // The passing assertion has no delta, so its evaluation result is empty. The failing
            // one shows -1 as "-1.00".
            Assert.Equal(new[] { string.Empty, "-1.00" }, results.Select(r => r.EvaluationResult));
            Assert.All(results, r => Assert.Equal(string.Empty, r.EnrichedTaxonomyMessages));
        }

        [Fact]
        public void ARuleThatCouldNotBeEvaluatedFailsWithTheErrorResult()
        {
            // Null assertions stand for a rule that could not be evaluated. It fails as blocking,
            // with the error text as its evaluation result.
            var result = Convert(ValidationRulesTests.CreateContainer(), new FormulaResult("v0020_m", null, Severity.Error, null, null, "$a", "a", Option<Guid>.None())).Single();

            Assert.Equal(ValidationResultType.FailBlocking, result.Result);
            Assert.Equal(Resources.ErrorEvaluationResult, result.EvaluationResult);
        }

        [Fact]
        public void ASingleTaxonomyMessageGetsNoHeaderAndACombinedErrorGetsTheHeaderOfItsSeverity()
        {
            var resolver = JoinedModules.ResolveInternal(ValidationRulesTests.CreateContainer(), TaxonomyMessages);
            // Calls the internal resolver on one result built from the given severity, label and
            // error.
            string Messages(Severity severity, string label, string error) =>
                (string)JoinedModules.Call(resolver, TaxonomyMessages, "CreateEnrichedTaxonomyMessages", Result(severity, label, error));

            // Label and error are trimmed. A whitespace-only part is dropped, so one remaining
            // part comes back without a header.
            Assert.Equal("Assets", Messages(Severity.Error, " Assets ", "  "));
            Assert.Equal("mismatch", Messages(Severity.Warning, null, "mismatch"));
            Assert.Equal(string.Empty, Messages(Severity.Error, " ", null));
            // When both parts are present, the error is preceded by a new line and the warning
            // header for a Warning result.
            Assert.EndsWith(Environment.NewLine + Resources.TaxonomyWarningMessage + "mismatch", Messages(Severity.Warning, "Assets", "mismatch"));
        }
    }
}
