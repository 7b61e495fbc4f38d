namespace Validation.Authority.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Extensions;
    using Common.Helpers;
    using Data;
    using EnsureThat;
    using Properties;
    using Services.Contracts.Validation;

    /// <summary>
    /// Passes when the first child rule passes for at least one item in the data set chosen by this
    /// rule's field type. The incoming items are ignored.
    /// </summary>
    internal sealed class MustExistValidator : AuthorityValidatorBase
    {
        /// <summary>
        /// The rule validator factory.
        /// </summary>
        private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="MustExistValidator"/> class.
        /// </summary>
        /// <param name="rule">
        /// The rule.
        /// </param>
        /// <param name="validationService">
        /// The validation service.
        /// </param>
        /// <param name="ruleValidatorFactory">
        /// The rule validator factory.
        /// </param>
        public MustExistValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService,
            Func<IAuthorityValidationRule, IAuthorityValidator> ruleValidatorFactory)
            : base(rule, validationService)
        {
            Ensure.That(ruleValidatorFactory, nameof(ruleValidatorFactory)).IsNotNull();
            _ruleValidatorFactory = ruleValidatorFactory;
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
        protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
        {
            // Requires at least one child, otherwise First() throws. Children after the first are
            // ignored.
            var ruleValidator = _ruleValidatorFactory(Rule.Children.First());
            // Items are taken fresh from the document for this rule's field type, so the caller's
            // items have no effect.
            var itemsToValidate = AuthorityValidationRuleEngine.GetDataSet(document, Rule.XbrlItemTypeAndField);
            // Skipped child results never count as a pass, so an empty data set fails.
            var passOrFail = ruleValidator.Validate(itemsToValidate, document).Any(result => result.PassOrFail && (result != AuthorityValidationResult.Skipped));
            // ElementName carries Rule.XbrlFieldValue, which is reported whether the rule passes
            // or fails.
            return new AuthorityValidationResult
                         {
                             Category = Rule.Category,
                             PassOrFail = passOrFail,
                             Message = GetMessage(passOrFail),
                             ElementName = Rule.XbrlFieldValue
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
                Resources.MustExistValidatorPassMessage,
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
                Resources.MustExistValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlReadableName);
        }
    }
}
