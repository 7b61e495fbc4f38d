/*
 * Passes an item only when it passes every child rule of this validator's rule. Each child rule is
 * turned into a validator by the injected factory and run on the same item and document.
 */
using System;
using System.Linq;
using Common.Helpers;
using Data;
using Data.Extensions;
using Services.Contracts.Validation;
using Validation.Properties;

namespace Validation.Authority.Validators
{
	internal sealed class AndComparisonValidator : IndividualItemValidatorBase
	{
		private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

		public AndComparisonValidator(IAuthorityValidationRule rule, IValidationService validationService,
			Func<IAuthorityValidationRule, IAuthorityValidator> ruleValidatorFactory) : base(rule, validationService)
		{
			EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(ruleValidatorFactory, nameof(ruleValidatorFactory)));
			_ruleValidatorFactory = ruleValidatorFactory;
		}

		internal override AuthorityValidationResult ValidateItem(object item, IRatDocument document)
		{
			var result = GetBooleanResult(item, document);
			return new AuthorityValidationResult
			{
				PassOrFail = result,
				Message = GetMessage(result)
			};
		}

		protected override string GetValidatorPassMessage()
		{
			return string.Format(Resources.AndComparisonValidatorGetPassMessage, Rule.XbrlItemTypeAndField.GetDescription(), Rule.XbrlFieldValue, Rule.GetConditionDescription());
		}

		protected override string GetValidatorFailMessage()
		{
			return string.Format(Resources.AndComparisonValidatorGetFailMessage, Rule.XbrlItemTypeAndField.GetDescription(), Rule.XbrlFieldValue, Rule.GetConditionDescription());
		}

		private bool GetBooleanResult(object data, IRatDocument document)
		{
			// A rule with no children always fails instead of passing vacuously.
			if (!Rule.Children.Any())
			{
				return false;
			}

			// Only children whose validator is an IndividualItemValidatorBase are checked; if none
			// are, All returns true. All stops at the first child that does not pass.
			return Rule.Children
				.Select(_ruleValidatorFactory)
				.OfType<IndividualItemValidatorBase>()
				.All(v => IsPass(v.ValidateItem(data, document)));
		}

		private bool IsPass(AuthorityValidationResult result)
		{
			// A Skipped child result counts as a failure, even though Skipped is not itself a fail
			// result.
			return result != AuthorityValidationResult.Skipped && result.PassOrFail;
		}
	}
}
