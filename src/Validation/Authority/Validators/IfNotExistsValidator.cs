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

    #region usings

    #endregion

    /// <summary>
    /// The if not exists validator.
    /// </summary>
    internal sealed class IfNotExistsValidator : AuthorityValidatorBase
    {
        #region Fields

        /// <summary>
        /// The _rule validator factory.
        /// </summary>
        private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfNotExistsValidator"/> class.
        /// </summary>
        /// <param name="rule">
        /// The rule.
        /// </param>
        /// <param name="validationService">
        /// The validation Service.
        /// </param>
        /// <param name="ruleValidatorFactory">
        /// The rule Validator Factory.
        /// </param>
        public IfNotExistsValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService,
            Func<IAuthorityValidationRule, IAuthorityValidator> ruleValidatorFactory)
            : base(rule, validationService)
        {
            Ensure.That(ruleValidatorFactory, nameof(ruleValidatorFactory)).IsNotNull();
            _ruleValidatorFactory = ruleValidatorFactory;
        }

        #endregion

        #region Methods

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
            // Only the Element field type is checked. For any other field type itemExists stays
            // false, so the child rule always runs, but with an empty item list.
            var itemExists = false;
            var conditionallyValidatedItems = new List<object>();
            if (Rule.XbrlItemTypeAndField == ValidationXbrlItemTypeAndField.Tag_ElementName)
            {
                // The whole document is searched; the incoming items play no part in the existence
                // test.
                itemExists = document.XbrlTags.ContainsTagsWithElementName(Rule.XbrlFieldValue);
                if (!itemExists)
                {
                    conditionallyValidatedItems = items.ToList();
                }
            }
            if (itemExists)
            {
                // If the element is present, the rule does not apply and returns Skipped rather
                // than pass.
                return AuthorityValidationResult.Skipped.Yield();
            }
            // Requires at least one child rule. Skipped child results are not counted as passes,
            // so an empty item list usually ends in fail.
            var passOrFail = _ruleValidatorFactory(Rule.Children.First())
                .Validate(conditionallyValidatedItems, document).ToList().Any(result => result.PassOrFail && (result != AuthorityValidationResult.Skipped));
            // No AnchorIds are set here, since an absent element has nothing to point to.
            return new AuthorityValidationResult
            {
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
            // Describes the first child condition, so formatting the message throws when the rule
            // has no children.
            return string.Format(
                Resources.IfNotExistsValidatorPassMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlFieldValue,
                Rule.Children.First().GetConditionDescription());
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
                Resources.IfNotExistsValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlFieldValue,
                Rule.Children.First().GetConditionDescription());
        }

        #endregion
    }
}
