/*
 * Produces one result for the whole document, not one per item, and ignores the items passed in.
 * The rule passes when the document holds at least one tag whose element name equals the rule's
 * field value.
 */
using System.Collections.Generic;
using Common;
using Common.Extensions;
using Common.Helpers;
using Data;
using Services.Contracts.Validation;

namespace Validation.Authority.Validators
{
	internal sealed class EqualToSetValidator : AuthorityValidatorBase
	{
		public EqualToSetValidator(IAuthorityValidationRule rule, IValidationService validationService)
			: base(rule, validationService)
		{
		}
		
		protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
		{
			var result = GetBooleanResult(document);
			
			return new AuthorityValidationResult()
			{
				Category = Rule.Category,
				Message = GetMessage(result),
				PassOrFail = result
			}.Yield();
		}

		protected override string GetValidatorPassMessage()
		{
			return string.Format(Properties.Resources.EqualToValidatorPassMessage, EnumHelper.GetDescription(Rule.XbrlItemTypeAndField), Rule.XbrlReadableName);
		}

		protected override string GetValidatorFailMessage()
		{
			return string.Format(Properties.Resources.EqualToValidatorFailMessage, EnumHelper.GetDescription(Rule.XbrlItemTypeAndField), Rule.XbrlReadableName);
		}

		private bool GetBooleanResult(IRatDocument document)
		{
			// Only element-name rules can be checked against the document's tag set. A rule on any
			// other field fails outright, whatever the document holds.
			if (Rule.XbrlItemTypeAndField != ValidationXbrlItemTypeAndField.Tag_ElementName)
			{
				return false;
			}

			return document.XbrlTags.ContainsTagsWithElementName(Rule.XbrlFieldValue);
		}

	}
}
