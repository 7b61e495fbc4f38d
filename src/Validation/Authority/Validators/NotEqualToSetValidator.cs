/*
 * Gives one result, ignoring the items it is handed, that passes when ContainsTagsWithElementName
 * reports false for the rule's field value. ValidateImpl asks GetBooleanResult for the outcome and
 * wraps it with the rule's category and message, with no anchor ids.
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

    internal sealed class NotEqualToSetValidator : AuthorityValidatorBase
    {
        #region Constructors and Destructors

        public NotEqualToSetValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService)
            : base(rule, validationService)
        {
        }

        #endregion

        #region Methods

        protected override IEnumerable<AuthorityValidationResult> ValidateImpl(
            IEnumerable<object> items,
            IRatDocument document)
        {
            // The items argument is not read; the outcome depends only on the rule and the
            // document.
            var passOrFail = GetBooleanResult(document);

            return new AuthorityValidationResult
            {
                Category = Rule.Category,
                Message = GetMessage(passOrFail),
                PassOrFail = passOrFail,
            }.Yield();
        }

        protected override string GetValidatorPassMessage()
        {
            // The pass message borrows the GreaterThanEqualTo format string with the same two
            // arguments.
            return string.Format(
                Resources.GreaterThanEqualToValidatorPassMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        /// <summary>
        /// The fail message comes from the GreaterThanEqualTo resources too.
        /// </summary>
        protected override string GetValidatorFailMessage()
        {
            return string.Format(
                Resources.GreaterThanEqualToValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }

        private bool GetBooleanResult(IRatDocument document)
        {
            // Rules aimed at any other item type and field always fail.
            if (Rule.XbrlItemTypeAndField != ValidationXbrlItemTypeAndField.Tag_ElementName)
            {
                return false;
            }
            // For example, a rule value for which the document reports matching tags fails, and
            // one with no matching tags passes.
            return !document.XbrlTags.ContainsTagsWithElementName(Rule.XbrlFieldValue);
        }

        #endregion
    }
}
