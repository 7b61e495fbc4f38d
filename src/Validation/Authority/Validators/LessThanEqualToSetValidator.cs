namespace Validation.Authority.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Common.Extensions;
    using Common.Helpers;
    using Data;
    using Properties;
    using Services.Contracts.Validation;

    #region usings

    #endregion

    /// <summary>
    /// The less than equal to validator.
    /// </summary>
    internal sealed class LessThanEqualToSetValidator : AuthorityValidatorBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LessThanEqualToSetValidator"/> class.
        /// </summary>
        /// <param name="rule">
        /// The rule.
        /// </param>
        /// <param name="validationService">
        /// The validation Service.
        /// </param>
        public LessThanEqualToSetValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService)
            : base(rule, validationService)
        {
            // No additional initialization required
        }

        /// <summary>
        /// The validate impl.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <returns>
        /// The <see cref="AuthorityValidationResult"/>.
        /// </returns>
        protected override IEnumerable<AuthorityValidationResult> ValidateImpl(
            IEnumerable<object> items,
            IRatDocument document)
        {
            // Compares two dated facts named by the rule's Value children, passing when the first
            // is on or before the second. Every other configuration fails.
            var passOrFail = false;
            var anchorId = string.Empty;
            if (Rule.XbrlItemTypeAndField == ValidationXbrlItemTypeAndField.Tag_ActualValue
                &&
                Rule.XbrlFieldDataType == "System.DateTime")
            {
                // Logic only valid if there are 2 value children only
                if (Rule.Children.Count(child => child.ConditionType == ValidationConditionType.Value) == 2)
                {
                    // The order follows the order of the Value children, so results[0] is the left
                    // side of <= and results[1] is the right side.
                    var results = new List<string>();
                    foreach (
                        var valueRule in Rule.Children.Where(child => child.ConditionType == ValidationConditionType.Value))
                    {
                        // Only the first fact with the element name is used when several share it.
                        var tags = document.XbrlTags.GetFactsByElementName(valueRule.XbrlFieldValue).OfType<IXbrlTag>().ToReadOnly();
                        if (tags.Any())
                        {
                            var tag = tags.First();
                            // Overwritten on each pass through the loop, so the reported anchor
                            // belongs to the last child that found a tag.
                            anchorId = tag.AnchorId;
                            var anchorData = GetAnchorData(tag, document);
                            // This check matters because ProcessValueRule dereferences anchor data
                            // without a null test.
                            if (anchorData != null)
                            {
                                results.Add(ProcessValueRule(valueRule, tag, document));
                            }
                        }
                    }
                    // If either child found no tag, no anchor data or a missing value, fewer than
                    // two strings are collected and the result stays fail.
                    if (results.Count == 2)
                    {
                        // Parsing uses the document's format culture. For example, with "en-GB",
                        // "01/02/2020" is read as 1 February. A bad date or an unknown culture
                        // name is caught and treated as a fail.
                        try
                        {
                            // Dates are formatted the standard way already so no need to re format
                            passOrFail = System.DateTime.Parse(results[0].Trim(), new CultureInfo(document.FormatCulture))
                                         <= System.DateTime.Parse(results[1].Trim(), new CultureInfo(document.FormatCulture));
                        }
                        catch
                        {
                            // An empty string from ProcessValueRule for any unhandled field type
                            // also lands here, through a parse failure.
                            passOrFail = false;
                        }
                    }
                }
            }
            return new AuthorityValidationResult
            {
                AnchorIds = new List<string> { anchorId },
                Category = Rule.Category,
                Message = GetMessage(passOrFail),
                PassOrFail = passOrFail,
            }.Yield();
        }

        /// <summary>
        /// The get validator pass message.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string GetValidatorPassMessage()
        {
            return string.Format(
                Resources.LessThanEqualToSetValidatorPassMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        /// <summary>
        /// The get validator fail message.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string GetValidatorFailMessage()
        {
            return string.Format(
                Resources.LessThanEqualToSetValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        /// <summary>
        /// The process value rule.
        /// </summary>
        /// <param name="valueRule">
        /// The value rule.
        /// </param>
        /// <param name="tag">
        /// The tag.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string ProcessValueRule(IAuthorityValidationRule valueRule, IXbrlTag tag, IRatDocument document)
        {
            // Child field types other than these two yield an empty string, which later fails to
            // parse as a date.
            switch (valueRule.XbrlItemTypeAndField)
            {
                case ValidationXbrlItemTypeAndField.Entity_IdentifierValue:
                    return GetEntityIdentifier(tag, document);
                case ValidationXbrlItemTypeAndField.Tag_ActualValue:
                    var anchorData = GetAnchorData(tag, document);
                    return anchorData.FormattedXbrlValue;
            }
            return string.Empty;
        }

        private static string GetEntityIdentifier(IXbrlTag tag, IRatDocument document)
        {
            // Returns an empty string when no entity matches the tag's EntityRef or its identifier
            // is null.
            return document.Entities.FirstOrDefault(x => x.Id == tag.EntityRef)?.EntityIdentifier ?? string.Empty;
        }

    }
}
