/*
 * Runs DPM validation rules against a document and turns each rule's calculation outcome into a
 * ValidationResult. Rules come from the rules initializer, which can limit them to one table. They
 * are then evaluated in parallel through the calculation service, and every evaluation shares one
 * table cell search cache. Progress is reported once before the rules are built and then once for
 * each evaluated rule. Results are gathered from parallel iterations, so their order does not
 * follow the order of the rules.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Data;
using Data.Interfaces;
using EnsureThat;
using Validation.Contracts;
using Validation.Properties;
using Validation.Taxonomy.DpmRuleInitialization;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy
{
	internal sealed class DpmRulesValidator : IDpmRulesValidator
	{
		private readonly IDpmCalculationService _dpmCalculationService;
		private readonly IDpmRulesInitializer _rulesInitializer;
		private readonly ITableCellSearchCache _tableCellSearchCache;

		public DpmRulesValidator(
			IDpmCalculationService dpmCalculationService, 
			IDpmRulesInitializer rulesInitializer, 
			ITableCellSearchCache tableCellSearchCache, 
			IFormulaExpressionCalculationService formulaExpressionCalculationService)
		{
			Ensure.That(dpmCalculationService).IsNotNull();
			Ensure.That(rulesInitializer).IsNotNull();
			Ensure.That(tableCellSearchCache).IsNotNull();
			Ensure.That(formulaExpressionCalculationService).IsNotNull();

			_dpmCalculationService = dpmCalculationService;
			_rulesInitializer = rulesInitializer;
			_tableCellSearchCache = tableCellSearchCache;
		}

		public IEnumerable<IValidationResult> Validate(IRatDocument document, ITableReference singleTableToValidate, IProgress<ProgressReportData> progress)
		{
			Ensure.That(document).IsNotNull();
			Ensure.That(progress).IsNotNull();

			// The rules are copied into a list so their count is known before the parallel loop
			// starts, which the progress reporter needs as its total.
			var rules = InitializeRules(document, singleTableToValidate, progress);
			return ValidateRules(rules, document, progress);
		}

		private IReadOnlyCollection<IDpmValidationRule> InitializeRules(IRatDocument document, ITableReference singleTableToValidate, IProgress<ProgressReportData> progress)
		{
			progress.Report(new ProgressReportData(Resources.DpmRuleValidatorContructingRules));
		    // ToList makes the initializer run here, while the rule-construction message is the
		    // latest progress report.
		    return _rulesInitializer.GetInitializedRules(document, singleTableToValidate).ToList();
		}

		private IEnumerable<IValidationResult> ValidateRules(IReadOnlyCollection<IDpmValidationRule> rules, IRatDocument document, IProgress<ProgressReportData> progress)
		{
			// Several threads in Parallel.ForEach add to this collection at once, so it has to be
			// a concurrent collection; it keeps no insertion order.
			var results = new ConcurrentBag<IValidationResult>();
			var progressReporter = CreateProgressReporter(progress, rules.Count);
			Parallel.ForEach(rules, rule =>
			{
				// Every parallel evaluation is handed the same cache instance.
				var validationResult = _dpmCalculationService.GetValidationResult(rule, document, _tableCellSearchCache);
				results.Add(CreateValidationResult(validationResult, rule));
				progressReporter.Report();
			});

			// The bag is copied to a list, so the returned order depends on thread scheduling.
			return results.ToList();
		}

		/// <summary>
		/// For an Ignored rule, the message is the ignore text built from the rule's ValidationId;
		/// for any other result, it is the rule's formula.
		/// </summary>
		private ValidationResult CreateValidationResult(DpmValidationResult validationResult, IDpmValidationRule rule)
		{
			return new ValidationResult
			{
				AnchorIds = validationResult.AnchorIds.ToList(),
				Result = GetConvertedValidationResultType(validationResult.Result, validationResult.IsBlocking),
				Category = rule.ValidationId,
				Message = validationResult.Result == DpmValidationResultType.Ignored ? 
                            GetIgnoreMessage(rule.ValidationId) : 
                            validationResult.Formula,
				ExpressionWithValues = validationResult.FormulaWithValues,
				EvaluationResult = validationResult.EvaluationResult,
				EnrichedTaxonomyMessages = validationResult.ErrorMessage
			};
		}

		/// <summary>
		/// Pass and Ignored both count as a pass, and the blocking flag only matters for Fail and
		/// Error. Any other enum value is treated as a blocking failure.
		/// </summary>
		private ValidationResultType GetConvertedValidationResultType(DpmValidationResultType resultType, bool isBlocking)
		{
			switch (resultType)
			{
				case DpmValidationResultType.Pass:
				case DpmValidationResultType.Ignored:
					return ValidationResultType.Pass;

				case DpmValidationResultType.Fail:
				case DpmValidationResultType.Error:
					if (!isBlocking)
					{
						return ValidationResultType.FailNonBlocking;
					}
					return ValidationResultType.FailBlocking;

				default:
					return ValidationResultType.FailBlocking;
			}
		}

		private string GetIgnoreMessage(string ruleText)
		{
			return string.Format(Resources.DpmRuleValidatorIgnoredRuleMessage_1_arg, ruleText);
		}

		/// <summary>
		/// The reporter's total is the number of rules, and the resource format it uses takes three
		/// arguments.
		/// </summary>
		private ConcurrentProgressReporter CreateProgressReporter(IProgress<ProgressReportData> progress, int totalRulesCount)
		{
			return new ConcurrentProgressReporter(progress, Resources.DpmRuleValidatorProgress_3_args, totalRulesCount);
		}
	}
}
