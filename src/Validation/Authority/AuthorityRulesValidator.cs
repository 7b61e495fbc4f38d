/*
 * Builds the set of authority validation rules for a document, runs each through the rule engine,
 * and maps every engine result to a pass or a blocking failure. Generic rules depend on the
 * document kind. Non-DPM documents get free-format rules built for the authority, and DPM
 * documents get fixed-format rules, but only on report validation. Authority-specific rules come
 * from each referenced taxonomy that the authority's configuration lists, loaded through the
 * taxonomy service. A separate entry point runs only the inconsistent-duplicate-facts rule.
 */
namespace Validation.Authority
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Rules;
    using Services.Contracts.Taxonomy;
    using Contracts;

    internal sealed class AuthorityRulesValidator : IAuthorityRulesValidator
    {
        private readonly IAuthorityValidationRuleEngine _authorityValidationRuleEngine;
        /// <summary>
        /// This is a factory rather than a rule list, so the fixed-format rules are produced again
        /// on every call that needs them.
        /// </summary>
        private readonly Func<IEnumerable<IFixedFormatAuthorityValidationRule>> _fixedFormatGenericRulesFactory;
        private readonly IFreeFormatAuthorityValidationRulesFactory _freeFormatGenericRulesFactory;
        private readonly ITaxonomyService _taxonomyService;

        public AuthorityRulesValidator(IAuthorityValidationRuleEngine authorityValidationRuleEngine, Func<IEnumerable<IFixedFormatAuthorityValidationRule>> fixedFormatGenericRulesFactory, IFreeFormatAuthorityValidationRulesFactory freeFormatGenericRulesFactory, ITaxonomyService taxonomyService)
        {
            Ensure.That(authorityValidationRuleEngine, nameof(authorityValidationRuleEngine)).IsNotNull();
            Ensure.That(fixedFormatGenericRulesFactory, nameof(fixedFormatGenericRulesFactory)).IsNotNull();
            Ensure.That(freeFormatGenericRulesFactory, nameof(freeFormatGenericRulesFactory)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            _authorityValidationRuleEngine = authorityValidationRuleEngine;
            _fixedFormatGenericRulesFactory = fixedFormatGenericRulesFactory;
            _freeFormatGenericRulesFactory = freeFormatGenericRulesFactory;
            _taxonomyService = taxonomyService;
        }
        /// <summary>
        /// The null checks and the generic-rule factories run as soon as Validate is called. The
        /// taxonomy lookups and the engine run only while the returned sequence is enumerated, and
        /// they run again on every enumeration.
        /// </summary>
        public IEnumerable<IValidationResult> Validate(IRatDocument document, ValidationConfigurationDisplayItem authority, bool isReportValidation)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(authority, nameof(authority)).IsNotNull();
            // Generic rules come first, then taxonomy-specific ones. Each rule can give many
            // results, and all of them are flattened into one list.
            return from rule in GetAuthorityRules(document, authority, isReportValidation)
                   from result in _authorityValidationRuleEngine.Validate(rule, document)
                   select GetConvertedValidationResult(result);
        }
        /// <summary>
        /// Runs only the duplicate-fact check, whatever the authority configuration.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateForInconsistentDuplicateFacts(IRatDocument document)
        {
            // A new rule instance is created on each call. Its results go through the same pass or
            // blocking-failure mapping as Validate.
            var rule = new InconsistentDuplicateFactsValidationRule();
            return _authorityValidationRuleEngine.Validate(rule, document).Select(GetConvertedValidationResult);
        }
        private IEnumerable<IAuthorityValidationRule> GetAuthorityRules(IRatDocument document, ValidationConfigurationDisplayItem authority, bool isReportValidation)
        {
            return GetGenericRules(document, authority, isReportValidation).Concat(GetAuthoritySpecificRules(document, authority));
        }
        private IEnumerable<IAuthorityValidationRule> GetGenericRules(IRatDocument document, ValidationConfigurationDisplayItem authority, bool isReportValidation)
        {
            // Documents that are not DPM always get the free-format generic rules, which depend on
            // the authority.
            if (!document.IsDPMDocument)
            {
                return _freeFormatGenericRulesFactory.GetValidationRules(authority);
            }
            // For DPM documents, generic rules run only when the whole report is validated;
            // otherwise there are none.
            if (!isReportValidation)
            {
                return Enumerable.Empty<IAuthorityValidationRule>();
            }
            // The factory is invoked here, so each DPM report validation gets a fresh rule
            // sequence from it.
            return _fixedFormatGenericRulesFactory();
        }
        private IEnumerable<IAuthorityValidationRule> GetAuthoritySpecificRules(IRatDocument document, ValidationConfigurationDisplayItem authority)
        {
            // Only taxonomies listed in the authority's configuration add rules. An empty list
            // adds none.
            var taxonomies = document.TaxonomyReferences.GetAllTaxonomies()
                    .Where(t => IsTaxonomyFromAuthority(t, authority));
            // Each matching taxonomy is loaded through the taxonomy service for this authority's
            // Id, and the rules of all of them are flattened into one sequence in the order the
            // document lists them.
            return taxonomies.SelectMany(t => GetAuthorityRules(t, authority.AuthorityId, document));
        }
        private static bool IsTaxonomyFromAuthority(ITaxonomyIdentifier taxonomyId, ValidationConfigurationDisplayItem authority)
        {
            // The match is on the taxonomy's UniqueId only. Version or any other field of the
            // identifier plays no part.
            return authority.TaxonomyValidationItems.Any(entry => entry.TaxonomyId == taxonomyId.UniqueId);
        }
        private IEnumerable<IAuthorityValidationRule> GetAuthorityRules(ITaxonomyIdentifier taxonomyId, string authorityId, IRatDocument document)
        {
            // The last argument is true exactly when the document is not DPM.
            return _taxonomyService.GetTaxonomy(taxonomyId.UniqueId, authorityId, true, !document.IsDPMDocument).ValidationRules;
        }
        /// <summary>
        /// A result with PassOrFail true becomes Pass and every other result becomes FailBlocking,
        /// so this validator never produces a warning or a non-blocking failure. The engine's
        /// Expression is stored as ExpressionWithValues.
        /// </summary>
        private static IValidationResult GetConvertedValidationResult(AuthorityValidationResult validationResult)
        {
            return new ValidationResult
            {
                Result = validationResult.PassOrFail ? ValidationResultType.Pass : ValidationResultType.FailBlocking,
                Category = validationResult.Category,
                Message = validationResult.Message,
                AnchorIds = validationResult.AnchorIds,
                ElementName = validationResult.ElementName,
                ExpressionWithValues = validationResult.Expression,
                EvaluationResult = validationResult.EvaluationResult
            };
        }
    }
}
