/*
 * Passes a tag whose text contains the rule's value and skips every other item.
 */
using System.Collections.Generic;
using Common.Extensions;
using Data;
using Services.Contracts.Validation;
using Common.Helpers;
using Validation.Properties;

namespace Validation.Authority.Validators
{
	internal sealed class ContainsValidator : IndividualItemValidatorBase
	{
		public ContainsValidator(IAuthorityValidationRule rule, IValidationService validationService) : base(rule, validationService)
		{
		}

		internal override AuthorityValidationResult ValidateItem(object item, IRatDocument document)
		{
			// Only tags are checked, and only when the rule targets Tag_ActualValue with data type
			// "System.String"; everything else is skipped.
			if (!(item is IXbrlTag tag) || Rule.XbrlItemTypeAndField != ValidationXbrlItemTypeAndField.Tag_ActualValue || Rule.XbrlFieldDataType != "System.String")
			{
				return AuthorityValidationResult.Skipped;
			}

			// A tag without a match is skipped rather than failed, so this validator never
			// produces a fail result.
			if (!GetAnchorDataString(tag, document).ContainsOrdinalIgnoreCase(Rule.XbrlFieldValue))
			{
				return AuthorityValidationResult.Skipped;
			}

			return new AuthorityValidationResult
			{
				AnchorIds = new List<string> { GetAnchorId(tag) },
				Category = Rule.Category,
				Message = GetPassMessage(),
				PassOrFail = true
			};
		}

		protected override string GetValidatorPassMessage()
		{
			return string.Format(Resources.ContainsValidatorPassMessage, Rule.XbrlItemTypeAndField.GetDescription(), Rule.XbrlReadableName);
		}
	}
}
