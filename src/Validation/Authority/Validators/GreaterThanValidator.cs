/*
 * Tests one item at a time against a strict greater-than bound from the rule's field value, for a
 * period start date or a tag's actual value read as a date or decimal. ValidateItem chooses the
 * comparison from the rule's item type and field and its data type, passes the outcome to
 * GetMessage and returns one result with the tag's anchor id.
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

    internal sealed class GreaterThanValidator : IndividualItemValidatorBase
    {
        #region Constructors and Destructors

        public GreaterThanValidator(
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
            // Item types other than these two cases give a failing result with an empty anchor id.
            switch (Rule.XbrlItemTypeAndField)
            {
                case ValidationXbrlItemTypeAndField.Period_StartDate:
                    var period = item as XbrlPeriod;
                    // The rule value goes through DateTime.Parse, which throws on text that is not
                    // a date; equal start dates fail because the test is strict.
                    passOrFail = (period != null) && (period.StartDate > System.DateTime.Parse(Rule.XbrlFieldValue));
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
                                    // An unparsable tag date fails; both dates are read with the
                                    // current culture's rules.
                                    passOrFail = System.DateTime.TryParse(data.FormattedXbrlValue, out var date) &&
                                    date > System.DateTime.Parse(Rule.XbrlFieldValue);
                                    break;
                                case "System.Decimal":
                                    // With a rule value of "100", a tag value of 100 fails and
                                    // 100.5 passes; a missing numeric value falls back to false.
                                    passOrFail = TryGetNumericTagValue(tag, data)
                                    .FastMap(dv => dv.IsGreaterThan(decimal.Parse(Rule.XbrlFieldValue)))
                                    .OrValue(false);
                                    break;
                            }
                        }
                        // Set even when anchor data was missing, so the failing result still names
                        // its tag.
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
                Resources.GreaterThanValidatorPassMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        protected override string GetValidatorFailMessage()
        {
            return string.Format(
                Resources.GreaterThanValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        #endregion
    }
}
