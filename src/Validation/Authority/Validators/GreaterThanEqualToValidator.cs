/*
 * Tests one item at a time against a greater-than-or-equal bound taken from the rule's field
 * value, either a period's start date or a tag's actual value read as a date or decimal.
 * ValidateItem picks the comparison from the rule's item type and field and its data type, then
 * hands the outcome to GetMessage and returns one result carrying the tag's anchor id.
 */
namespace Validation.Authority.Validators
{
    using System.Collections.Generic;
    using Common.Extensions;
    using Common.Helpers;
    using Data;
    using Properties;
    using Services.Contracts.Validation;

    #region usings

    #endregion

    internal sealed class GreaterThanEqualToValidator : IndividualItemValidatorBase
    {
        #region Constructors and Destructors

        public GreaterThanEqualToValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService)
            : base(rule, validationService)
        {
        }

        #endregion

        #region Methods

        internal override AuthorityValidationResult ValidateItem(object item, IRatDocument document)
        {
            var passOrFail = false;
            var anchorId = string.Empty;
            // Any item type and field other than these two cases leaves the result false and the
            // anchor id empty.
            switch (Rule.XbrlItemTypeAndField)
            {
                case ValidationXbrlItemTypeAndField.Period_StartDate:
                    var period = item as XbrlPeriod;
                    // The rule value goes through DateTime.Parse, so rule text that is not a date
                    // throws instead of failing; an item that is not a period fails.
                    passOrFail = (period != null) && (period.StartDate >= System.DateTime.Parse(Rule.XbrlFieldValue));
                    break;
                case ValidationXbrlItemTypeAndField.Tag_ActualValue:
                    var tag = item as XbrlTagData;
                    if (tag != null)
                    {
                        var data = GetAnchorData(tag, document);
                        if (data != null)
                        {
                            switch (Rule.XbrlFieldDataType)
                            {
                                case "System.DateTime":
                                    // A tag value that does not parse as a date fails; equal dates
                                    // pass, unlike the strict comparison in GreaterThanValidator.
                                    passOrFail = System.DateTime.TryParse(data.FormattedXbrlValue, out var date) &&
                                                 date >= System.DateTime.Parse(Rule.XbrlFieldValue);
                                    break;
                                case "System.Decimal":
                                    // With a rule value of "100", a tag value of 100 passes here;
                                    // when no numeric value is obtained, OrValue supplies false.
                                    passOrFail = TryGetNumericTagValue(tag, data)
                                    .FastMap(dv => dv.IsGreaterEqualThan(decimal.Parse(Rule.XbrlFieldValue)))
                                    .OrValue(false);
                                    break;
                            }
                        }
                        // The anchor id is recorded even when no anchor data was found, so a
                        // failing tag result still points at its tag.
                        anchorId = GetAnchorId(tag);
                    }
                    break;
            }
            return new AuthorityValidationResult
            {
                AnchorIds = new List<string> { anchorId },
                Category = Rule.Category,
                Message = GetMessage(passOrFail),
                PassOrFail = passOrFail,
            };
        }

        protected override string GetValidatorPassMessage()
        {
            return string.Format(
                Resources.GreaterThanEqualToValidatorPassMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        protected override string GetValidatorFailMessage()
        {
            return string.Format(
                Resources.GreaterThanEqualToValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        #endregion
    }
}
