/*
 * Guards the rule's first child behind an existence test chosen by the rule's item type and field.
 * ValidateImpl checks the facts GetFactsByElementName returns for the rule value, the scheme URIs
 * of the given entities, or the dimension members of the given tags, and picks which items to
 * forward. When nothing matches, the single result is the shared Skipped value, so the condition
 * counts as not applicable rather than failed; otherwise one result passes when any child result
 * passes.
 */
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
    /// The if exists validator.
    /// </summary>
    internal sealed class IfExistsValidator : AuthorityValidatorBase
    {
        #region Fields

        /// <summary>
        /// The _rule validator factory.
        /// </summary>
        private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IfExistsValidator"/> class.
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
        public IfExistsValidator(
            IAuthorityValidationRule rule,
            IValidationService validationService,
            Func<IAuthorityValidationRule, IAuthorityValidator> ruleValidatorFactory)
            : base(rule, validationService)
        {
            // The factory builds the validator for the first child rule at validation time; a null
            // factory is rejected here.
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
        protected override IEnumerable<AuthorityValidationResult> ValidateImpl(
            IEnumerable<object> items,
            IRatDocument document)
        {
            var itemExists = false;
            var conditionallyValidatedItems = new List<object>();
            var anchorId = string.Empty;
            // Any other item type and field leaves itemExists false, so the rule is skipped.
            switch (Rule.XbrlItemTypeAndField)
            {
                case ValidationXbrlItemTypeAndField.Tag_ElementName:
                    var facts = document.XbrlTags.GetFactsByElementName(Rule.XbrlFieldValue);
                    // Existence is checked against the whole document rather than the passed
                    // items, and a document whose tags are empty counts as no match.
                    itemExists = !document.XbrlTags.IsEmpty && facts.Any();
                    if (itemExists)
                    {
                        // All incoming items go to the child, not just the matching facts.
                        conditionallyValidatedItems = items.ToList();
                        // DefaultIfEmpty keeps First from throwing; the first matching fact's
                        // anchor id becomes the result's only anchor.
                        anchorId = facts.Select(tag => tag.AnchorId).DefaultIfEmpty(string.Empty).First();
                    }
                    break;
                case ValidationXbrlItemTypeAndField.Entity_IdentifierSchemeValue:
                    // The cast requires every item to be an XbrlEntity; any other type throws
                    // InvalidCastException.
                    var entities = items.Select(obj => (XbrlEntity)obj).ToList();
                    itemExists = entities.Select(entity => entity.Scheme.SchemeUri).ToList().Any(schemeUri => schemeUri == Rule.XbrlFieldValue);
                    // Only entities whose scheme URI equals the rule value exactly are forwarded
                    // to the child.
                    conditionallyValidatedItems.AddRange(entities.Where(entity => entity.Scheme.SchemeUri == Rule.XbrlFieldValue).Select(entity => (object)entity));
                    break;
                case ValidationXbrlItemTypeAndField.Tag_DimensionDomainMember:
                    var tags = items.Select(obj => (XbrlTagData)obj).ToList();
                    // Matching is exact and case-sensitive against explicit member names and typed
                    // member ids rendered as strings.
                    itemExists = GetDimensionMemberNames(tags).Any(memberName => memberName == Rule.XbrlFieldValue);
                    conditionallyValidatedItems = items.ToList();
                    break;
            }
            if (!itemExists)
            {
                return AuthorityValidationResult.Skipped.Yield();
            }
            // First throws if the rule has no children; a Skipped child result does not count as a
            // pass, so a child that skips everything makes this rule fail.
            var passOrFail = _ruleValidatorFactory(Rule.Children.First())
                .Validate(conditionallyValidatedItems, document).ToList().Any(result => result.PassOrFail && (result != AuthorityValidationResult.Skipped));
            return new AuthorityValidationResult
            {
                AnchorIds = string.IsNullOrWhiteSpace(anchorId) ? Enumerable.Empty<string>().ToList() : anchorId.Yield().ToList(),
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
            // Both messages describe the first child's condition, so a rule without children
            // throws here too.
            return string.Format(
                Resources.IfExistsValidatorPassMessage,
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
                Resources.IfExistsValidatorFailMessage,
                Rule.XbrlItemTypeAndField.GetDescription(),
                Rule.XbrlFieldValue,
                Rule.Children.First().GetConditionDescription());
        }

        /// <summary>
        /// The get dimension member names.
        /// </summary>
        /// <param name="dimensionMemberTags">
        /// The dimension member tags.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private IEnumerable<string> GetDimensionMemberNames(IEnumerable<XbrlTagData> dimensionMemberTags)
        {
            var memberNames = new List<string>();
            foreach (var t in dimensionMemberTags)
            {
                // Segment members are read before scenario members; duplicates are kept, which
                // does not change the Any check in ValidateImpl.
                foreach (var memberReference in t.SegmentContent.Concat(t.ScenarioContent))
                {
                    var explicitMemberReference = memberReference as ExplicitDomainMemberReference;
                    if (explicitMemberReference != null)
                    {
                        memberNames.Add(explicitMemberReference.Member);
                    }
                    var typedMemberReference = memberReference as TypedDomainMemberReference;
                    if (typedMemberReference != null)
                    {
                        // Typed members contribute their object id's ToString text, so the rule
                        // value must match that form.
                        memberNames.Add(typedMemberReference.TypedReferenceObjectId.ToString());
                    }
                }
            }
            return memberNames;
        }

        #endregion
    }
}
