/*
 * Runs the formula linkbase rules, plus rules derived from the document's calculation hierarchy,
 * against one document and collects a result per rule. Nothing runs when there are neither
 * repository rules nor calculations, or when no taxonomy is found. The document is adapted and
 * parameters resolved once, and both are shared by all rules. Rules then run in parallel, each
 * with its own fact filtering context, into a concurrent bag. A timer periodically logs rules
 * still running past the logging period, and at the end the time per rule is logged in descending
 * order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Collections;
using Common.Extensions;
using MoreLinq;
using Prism.Logging;
using Services.Contracts;
using SuccincT.Functional;
using SuccincT.Options;
using Data;
using Validation.Contracts;
using Validation.FormulaLinkbase.Contracts;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Assertions;
using Validation.FormulaLinkbase.Models.Parameters;
using Validation.FormulaLinkbase.Repositories;
using Calculations.Contracts;
using ValidationResult = Validation.FormulaLinkbase.Contracts.ValidationResult;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class FormulaLinkbaseValidationService : IFormulaLinkbaseValidationService
    {
        /// <summary>
        /// 3 * 60 * 1000 = 180000 ms, three minutes. It serves as both the timer period and the
        /// threshold for reporting a still-running rule.
        /// </summary>
        private const int LoggingPeriod = 3 * 60 * 1000;
        private readonly IValidationRulesRepository _rulesRepository;
        /// <summary>
        /// Called once per rule inside the parallel loop, so no two iterations share a filtering
        /// context.
        /// </summary>
        private readonly Func<Document, IReadOnlyCollection<ResolvedParameter>, FactFilteringContext> _factFilteringContextFactory;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IDocumentAdapter _documentAdapter;
        /// <summary>
        /// Built from the document's table rules exclusion list.
        /// </summary>
        private readonly Func<string, IExcludedRuleResolver> _excludedRuleResolverFactory;
        private readonly ICalculationHierarchyToRulesConverter _calculationHierarchyToRulesConverter;
        private readonly IValidationRulesParser _validationRulesParser;
        private readonly ILoggerFacade _logger;

        public FormulaLinkbaseValidationService(IValidationRulesRepository rulesRepository,
            Func<Document, IReadOnlyCollection<ResolvedParameter>, FactFilteringContext> factFilteringContextFactory,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IDocumentAdapter documentAdapter,
            Func<string, IExcludedRuleResolver> excludedRuleResolverFactory,
            ICalculationHierarchyToRulesConverter calculationHierarchyToRulesConverter,
            IValidationRulesParser validationRulesParser,
            ILoggerFacade logger)
        {
            _rulesRepository = rulesRepository;
            _factFilteringContextFactory = factFilteringContextFactory;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _documentAdapter = documentAdapter;
            _excludedRuleResolverFactory = excludedRuleResolverFactory;
            _calculationHierarchyToRulesConverter = calculationHierarchyToRulesConverter;
            _validationRulesParser = validationRulesParser;
            _logger = logger;
        }

        public IReadOnlyCollection<ValidationResult> ValidateDocument(IRatDocument document, bool shouldIgnoreSuccessfulResults, IProgress<ProgressReportData> progress) =>
            ValidateDocument(document, shouldIgnoreSuccessfulResults, Option<string>.None(), progress)!;

        public IReadOnlyCollection<ValidationResult> ValidateDocument(IRatDocument document, bool shouldIgnoreSuccessfulResults, Option<string> singleTableToValidate, IProgress<ProgressReportData> progress)
        {
            _logger.Info("Document validation (with help formula linkbase rules) start");
            var validationResults = ValidateDocumentWithoutLogging(document, shouldIgnoreSuccessfulResults, singleTableToValidate, progress);
            _logger.Info("Document validation (with help formula linkbase rules) finish");

            return validationResults!;
        }

        private IReadOnlyCollection<ValidationResult> ValidateDocumentWithoutLogging(IRatDocument document, bool shouldIgnoreSuccessfulResults, Option<string> singleTableToValidate, IProgress<ProgressReportData> progress)
        {
            // The taxonomy lookup decides on its own: without a taxonomy the result is empty even
            // when rules exist.
            if ((_rulesRepository.IsEmpty && !_calculationHierarchyToRulesConverter.DoCalculationsForConversionExist(document)) ||
                !_documentTaxonomyFinder.TryGetTaxonomy(document).HasValue)
            {
                return CollectionEx.Empty<ValidationResult>();
            }

            _logger.Info("Document adaptation start");
            var validationDocument = _documentAdapter.Adapt(document);
            _logger.Info("Document adaptation finish");

            var documentLanguage = validationDocument.Language;

            var parameters = ResolveParameters(validationDocument);

            // Exclusion and de-duplication by id apply only to the precondition rules; the
            // calculation rules are appended after them unfiltered. ToList fixes the count and
            // allows indexing for Parallel.For.
            var rules = GetRulesEligibleToRun(validationDocument, parameters, singleTableToValidate,
                    _excludedRuleResolverFactory(document.TableRulesExclusionList))
                .Concat(GetCalculationsInValidationRulesFormat(document, documentLanguage))
                .ToList();

            var (progressReporter, results) = PrepareParallelExecution(rules.Count, progress);

            // Every started rule is recorded with its stopwatch. The timer callback and the final
            // timing log both read this bag.
            var ruleIdsWithWatch = new ConcurrentBag<(string RuleId, Stopwatch Watch)>();
            // The first tick comes one period after start, then one every period. Callbacks run on
            // a pool thread while the loop is still going.
            var timer = new Timer(PrintLongRunningRules, ruleIdsWithWatch, LoggingPeriod, LoggingPeriod);

            _logger.Info("Formula linkbase rules validation start");

            // Parallel.For blocks until every iteration has finished.
            Parallel.For(0, rules.Count, i =>
            {
                var rule = rules[i];
                var watch = new Stopwatch();

                watch.Start();
                // Recorded before the assertion runs, so a rule that hangs is still visible to the
                // timer.
                ruleIdsWithWatch.Add((rule.Id, watch));

                var factFilteringContext = _factFilteringContextFactory(validationDocument, parameters);

                // Results arrive in completion order, not rule order.
                results.Add(new ValidationResult(rule.Id,
                    rule.Assertion.Assert(factFilteringContext, shouldIgnoreSuccessfulResults),
                    rule.Severity,
                    rule.TryGetDescription(documentLanguage),
                    rule.TryGetTaxonomyErrorMessage(documentLanguage),
                    rule.Assertion.Expression,
                    rule.DisplayExpression,
                    (rule.Assertion as ValueAssertion)?.CalculationNodeId ?? Option<Guid>.None()));

                // Once stopped, IsRunning is false and the timer no longer reports the rule.
                watch.Stop();

                progressReporter.Report();
            });

            // Stops further ticks; a callback already in progress may still finish.
            timer.Dispose();

            LogValidationResults(ruleIdsWithWatch);
            _logger.Info("Formula linkbase rules validation finish");

            // The bag is returned directly, with no ordering guarantee.
            return results;
        }

        private IReadOnlyCollection<ResolvedParameter> ResolveParameters(Document validationDocument) =>
            _rulesRepository.GetParameters().Select(x => x.Resolve(validationDocument)).ToReadOnly();

        /// <summary>
        /// Each precondition yields what the repository turns into rules. Several preconditions can
        /// yield the same rule, and DistinctBy keeps only its first occurrence per id.
        /// </summary>
        private IEnumerable<ValidationRule> GetRulesEligibleToRun(Document validationDocument,
            IReadOnlyCollection<ResolvedParameter> parameters, Option<string> singleTableToValidate,
            IExcludedRuleResolver excludedRuleResolver) =>
            GetPreconditions(validationDocument, singleTableToValidate)
                .SelectMany(p => p.GetRules(validationDocument, parameters)
                    .Into(_rulesRepository.GetRules))
                .Where(r => !excludedRuleResolver.IsExcludedRule(r.Id))
                .DistinctBy(r => r.Id);

        /// <summary>
        /// With a table name, only preconditions referencing that table in the document are used;
        /// otherwise all of them are.
        /// </summary>
        private IEnumerable<Precondition> GetPreconditions(Document document, Option<string> tableToValidate) =>
            tableToValidate.MatchResult(
                t => _rulesRepository.GetPreconditions().Where(p => p.DoesReferenceTable(document, t)),
                () => _rulesRepository.GetPreconditions());

        /// <summary>
        /// The converter produces rule definitions from the calculation hierarchy, and the parser
        /// turns them into validation rules in the document's language.
        /// </summary>
        private IEnumerable<ValidationRule> GetCalculationsInValidationRulesFormat(IRatDocument document, string languageCode) =>
            _calculationHierarchyToRulesConverter.GetFormulaLinkbaseValidationRules(document, languageCode)
                .Into(rs => _validationRulesParser.ParseValidationRules(rs, languageCode));

        /// <summary>
        /// The bag is copied before filtering so it can be read while the loop adds to it. A rule
        /// running for, say, seven minutes is logged at the three- and six-minute ticks.
        /// </summary>
        private void PrintLongRunningRules(object state)
        {
            var ruleIdsWithWatch = ((ConcurrentBag<(string RuleId, Stopwatch Watch)>)state).ToArray();
            foreach (var (ruleId, watch) in ruleIdsWithWatch.Where(t => t.Watch.IsRunning && t.Watch.ElapsedMilliseconds >= LoggingPeriod))
            {
                _logger.Info("Rule Id: " + ruleId + ", Current time spent: " + watch.Elapsed);
            }
        }

        private static (ConcurrentProgressReporter, ConcurrentBag<ValidationResult>) PrepareParallelExecution(int ruleCount, IProgress<ProgressReportData> progress)
        {
            var progressReporter = CreateProgressReporter(progress, ruleCount);
            var results = new ConcurrentBag<ValidationResult>();

            return (progressReporter, results);
        }

        private static ConcurrentProgressReporter CreateProgressReporter(IProgress<ProgressReportData> progress, int totalRulesCount) =>
             new ConcurrentProgressReporter(progress, Properties.Resources.DpmRuleValidatorProgress_3_args, totalRulesCount);
        private void LogValidationResults(IEnumerable<(string RuleId, Stopwatch Watch)> valRuleIdsWithWatch)
        {
            _logger.Info("Validation rules execution time in descending order:" + Environment.NewLine +
                string.Join(Environment.NewLine, MapStopwatchesToTimeSpans(valRuleIdsWithWatch))
            );
        }

        /// <summary>
        /// Reads Elapsed, so a stopwatch still running shows its time so far. With rule A at 2 s
        /// and rule B at 5 s, B's line comes first.
        /// </summary>
        internal static IEnumerable<string> MapStopwatchesToTimeSpans(IEnumerable<(string RuleId, Stopwatch Watch)> ruleIdsWithWatch) =>
            ruleIdsWithWatch.Select(riww => (RuleId: riww.RuleId, TotalProcessTimeTillNow: riww.Watch.Elapsed))
                .OrderByDescending(riwrt => riwrt.TotalProcessTimeTillNow)
                .Select(riwrt => "Rule id: " + riwrt.RuleId + ", Total time spent: " + riwrt.TotalProcessTimeTillNow);
    }
}
