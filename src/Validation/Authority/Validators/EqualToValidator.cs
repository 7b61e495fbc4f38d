/*
 * Checks one item against a rule's expected field value, choosing the comparison by the rule's
 * field type. Each case acts only when the item has the matching type, so any other item leaves
 * pass false. A match returns a pass result anchored to the tag where there is one; anything else
 * returns the shared Skipped result instead of a failure. For element-name rules with exactly two
 * Value children, a name match is then decided by whether the values those children read from the
 * tag agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using Services.Contracts.Validation;
using TaxonomyData;
using MoreLinq;
using SuccincT.Options;

namespace Validation.Authority.Validators
{
	internal sealed class EqualToValidator : IndividualItemValidatorBase
	{
		public EqualToValidator(IAuthorityValidationRule rule, IValidationService validationService) : base(rule,validationService)
		{
		}

		internal override AuthorityValidationResult ValidateItem(object item, IRatDocument document)
		{
			var pass = false;
			// Stays empty for period and entity items, so their pass result carries a single empty
			// anchor id.
			var anchorId = string.Empty;
			
			switch (Rule.XbrlItemTypeAndField)
			{
				case ValidationXbrlItemTypeAndField.Period_StartDate:
					if (item is XbrlPeriod xbrlPeriod)
					{
						// DateTime.Parse reads the rule value with the current culture and throws
						// if it is not a date.
						pass = xbrlPeriod.StartDate == DateTime.Parse(Rule.XbrlFieldValue);
					}
					break;
				case ValidationXbrlItemTypeAndField.Tag_ElementName:
					if (item is XbrlTagData xbrlTagElementData)
					{
						pass = xbrlTagElementData.ElementName == Rule.XbrlFieldValue;
						if (pass)
						{
							var valueTypeRules = Rule.Children.Count(child =>
								child.ConditionType == ValidationConditionType.Value);
							// With exactly two Value children, the name match is replaced by
							// whether the two child values agree, ignoring case. Any other count
							// keeps the name match alone. For example, children reading "1000" and
							// "1000" pass, while "1000" and "999" end as Skipped.
							if (valueTypeRules == 2)
							{
								var validationResult = new List<string>();
								foreach (var valueRule in Rule.Children.Where(child =>
									child.ConditionType == ValidationConditionType.Value))
								{
									validationResult.Add(ProcessValueRule(valueRule, xbrlTagElementData, document));
								}
								pass = string.Equals(validationResult[0], validationResult[1],
									StringComparison.OrdinalIgnoreCase);
							}
						}
						anchorId = GetAnchorId(xbrlTagElementData);
					}
					break;
				case ValidationXbrlItemTypeAndField.Entity_IdentifierSchemeValue:
					if (item is XbrlEntity xbrlEntity)
					{
						pass = xbrlEntity.Scheme.SchemeUri == Rule.XbrlFieldValue;
					}
					break;
				case ValidationXbrlItemTypeAndField.Tag_ActualValue:
					if (item is XbrlTagData xbrlTagValueData)
					{
						var data = GetAnchorData((xbrlTagValueData), document);
						switch (Rule.XbrlFieldDataType)
						{
							case "System.Date":
								pass = data != null && DateTime.Parse(data.FormattedXbrlValue) == DateTime.Parse(Rule.XbrlFieldValue);
								break;
							case "System.Decimal":
								// A missing or unreadable numeric value maps to false.
								// decimal.Parse throws if the rule value is not a number.
								pass = TryGetNumericTagValue(xbrlTagValueData, data).FastMap(dv => dv.IsEqual(decimal.Parse(Rule.XbrlFieldValue))).OrValue(false);
								break;
							case "System.String":
								// String rules can only pass under a Contains condition; any other
								// condition leaves pass false.
								if (Rule.ConditionType == ValidationConditionType.Contains)
								{
									pass = data != null && data.FormattedXbrlValue.Contains(Rule.XbrlFieldValue);
								}
								break;
							case "System.Boolean":
								// A tag that is not overridden is read as false, so a rule value
								// of "false" passes it.
								var overridden = xbrlTagValueData.IsOverridden ? xbrlTagValueData.Data.Value : "false";
								var booleanFieldValue = Convert.ToBoolean(overridden);
								pass = Convert.ToBoolean(Rule.XbrlFieldValue) == booleanFieldValue;
								break;
							default:
								pass = xbrlTagValueData.Data.FormattedXbrlValue == Rule.XbrlFieldValue;
								break;
						}
						anchorId = GetAnchorId(xbrlTagValueData);
					}
					break;
				case ValidationXbrlItemTypeAndField.Entity_IdentifierValue:
					if (item is NamespaceReference xbrlEntityIdValue)
					{
						// The Entity Identifier is stored in a NamespaceReference object
						// As the Rule is created by creating a object of type Entity it is ok to check what I need to be checking below
						pass = xbrlEntityIdValue.Uri == Rule.XbrlFieldValue;
					}
					break;
				case ValidationXbrlItemTypeAndField.Tag_DimensionDomainMember:
					if (item is XbrlTagData xbrlTagDimensionsData)
					{
						pass = xbrlTagDimensionsData.ScenarioContent.Select(GetStringValue)
								.Contains(Rule.XbrlFieldValue)
							||
								xbrlTagDimensionsData.SegmentContent.Select(GetStringValue)
								.Contains(Rule.XbrlFieldValue);
						anchorId = GetAnchorId(xbrlTagDimensionsData);
					}
					break;
			}

			if (!pass)
			{
				return AuthorityValidationResult.Skipped;
			}
			return new AuthorityValidationResult()
			{
				AnchorIds = new List<string> { anchorId },
				Category = Rule.Category,
				Message = GetMessage(true),
				PassOrFail = true,
			};
		}

		protected override string GetValidatorPassMessage()
		{
			return string.Format(Properties.Resources.EqualToValidatorPassMessage, EnumHelper.GetDescription(Rule.XbrlItemTypeAndField), Rule.XbrlReadableName);
		}

		protected override string GetValidatorFailMessage()
		{
			return string.Format(Properties.Resources.EqualToValidatorFailMessage, EnumHelper.GetDescription(Rule.XbrlItemTypeAndField), Rule.XbrlReadableName);
		}

		/// <summary>
		/// Turns a child Value rule into the string being compared, read from the tag. Unsupported
		/// fields or data types give an empty string. Numeric values default to zero and are
		/// written in invariant culture, so a missing number compares equal to "0".
		/// </summary>
		private string ProcessValueRule(IAuthorityValidationRule valueRule, IXbrlTag tag, IRatDocument document)
		{
			switch (valueRule.XbrlItemTypeAndField)
			{
				case ValidationXbrlItemTypeAndField.Tag_ElementName:
					return tag.ElementName;
				case ValidationXbrlItemTypeAndField.Entity_IdentifierValue:
					return tag.EntityReference.EntityIdentifier;
				case ValidationXbrlItemTypeAndField.Tag_ActualValue:
					var data = GetAnchorData(tag, document);

					switch (tag.DataType)
					{
						case DataType.Boolean:
							return data?.FormattedXbrlValue;
						case DataType.Numeric:
							return TryGetNumericTagValue(tag, data).OrValue(decimal.Zero).ToString(CultureInfo.InvariantCulture);
						case DataType.Date:
							return tag.Data.Value;
						case DataType.Text:
							return data == null ? null : GetAnchorDataString(tag, document);
						default:
							return string.Empty;
					}
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Explicit members give their member name and typed members their object id. Any other
		/// kind gives an empty string, which matches only an empty rule value.
		/// </summary>
		private static string GetStringValue(BaseDomainMemberReference domain)
		{
			switch (domain)
			{
				case ExplicitDomainMemberReference casted:
					return casted.Member;
				case TypedDomainMemberReference typed:
					return typed.TypedReferenceObjectId.ToString();
				default:
					return string.Empty;
			}
		}
	}
}
