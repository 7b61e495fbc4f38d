namespace Validation.Authority.Validators
{
    using System;
    using System.Linq;
    using Common.Extensions;
    using Common.Helpers;
    using Data;
    using EnsureThat;
    using Properties;
    using Services.Contracts.Validation;

    /// <summary>
    /// The or comparison validator.
    /// </summary>
    internal sealed class OrComparisonValidator : IndividualItemValidatorBase
    {
        #region Fields

        /// <summary>
        /// The _rule validator factory.
        /// </summary>
        private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrComparisonValidator"/> class.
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
        public OrComparisonValidator(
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
        /// The validate item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <returns>
        /// The <see cref="AuthorityValidationResult"/>.
        /// </returns>
        internal override AuthorityValidationResult ValidateItem(object item, IRatDocument document)
        {
            // Passes when any child validator passes this same item, and no anchor ids are
            // reported.
            var passOrFail = GetBooleanResult(item, document);

            return new AuthorityValidationResult
            {
                PassOrFail = passOrFail,
                Category = Rule.Category,
                Message = GetMessage(passOrFail)
            };
        }

        /// <summary>
        /// The get validator pass message.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string GetValidatorPassMessage()
        {
            return string.Format(Resources.OrComparisonValidatorPassMessage, Rule.XbrlItemTypeAndField.GetDescription(), Rule.XbrlFieldValue, Rule.GetConditionDescription());
        }

        /// <summary>
        /// The get validator fail message.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string GetValidatorFailMessage()
        {
            return string.Format(Resources.OrComparisonValidatorFailMessage, Rule.XbrlItemTypeAndField.GetDescription(), Rule.XbrlFieldValue, Rule.GetConditionDescription());
        }

        /// <summary>
        /// The get boolean result.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool GetBooleanResult(object data, IRatDocument document)
        {
            // A rule with no children fails rather than passing by default.
            if (!Rule.Children.Any())
            {
                return false;
            }
            // Children whose validators are not IndividualItemValidatorBase are dropped silently.
            // If all of them are dropped, the result is fail. Any() stops at the first child that
            // passes, so later children are not run.
            return Rule.Children.Select(_ruleValidatorFactory).OfType<IndividualItemValidatorBase>().Any(v => IsPass(v.ValidateItem(data, document)));
        }

        /// <summary>
        /// The is pass.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool IsPass(AuthorityValidationResult result)
        {
            // Skipped is compared by reference, so only the shared Skipped instance is excluded; a
            // skipped result never counts as a pass even if its PassOrFail is true.
            return (result != AuthorityValidationResult.Skipped) && result.PassOrFail;
        }

        #endregion
    }
}
