/*
 * Runs one authority rule against a document. The factory delegate passed in at construction picks
 * a validator for the rule. The entities to check come from the rule's own override set, or else
 * from the document collection that matches the rule's item type. The validator's results come
 * back with the Skipped marker filtered out, and that filtering is deferred until the caller
 * enumerates the sequence.
 */
namespace Validation.Authority
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using EnsureThat;
    using Validators;

    internal sealed class AuthorityValidationRuleEngine : IAuthorityValidationRuleEngine
    {
        private readonly Func<IAuthorityValidationRule, IAuthorityValidator> _ruleValidatorFactory;

        public AuthorityValidationRuleEngine(Func<IAuthorityValidationRule, IAuthorityValidator> ruleValidatorFactory)
        {
            Ensure.That(ruleValidatorFactory, nameof(ruleValidatorFactory)).IsNotNull();
            _ruleValidatorFactory = ruleValidatorFactory;
        }
        public IEnumerable<AuthorityValidationResult> Validate(IAuthorityValidationRule rule, IRatDocument document)
        {
            // A factory that returns null for a rule makes Validate throw
            // InvalidOperationException before any entity is gathered.
            var ruleValidator = GetValidator(rule);
            if (ruleValidator == null)
            {
                throw new InvalidOperationException("Validator was not found.");
            }
            var objects = GetEntitiesToValidate(rule, document);
            // The != here compares references, so only the shared Skipped instance is removed.
            return from r in ruleValidator.Validate(objects, document)
                   where r != AuthorityValidationResult.Skipped
                   select r;
        }

        private IAuthorityValidator GetValidator(IAuthorityValidationRule rule) => _ruleValidatorFactory(rule);

        /// <summary>
        /// Any non-null override replaces the document's data, even an empty one, which then means
        /// nothing is validated.
        /// </summary>
        private IEnumerable<object> GetEntitiesToValidate(IAuthorityValidationRule rule, IRatDocument document) =>
            rule.DataSetOverride ?? GetDataSet(document, rule.XbrlItemTypeAndField);

        /// <summary>
        /// Builds a fresh list for each call. An item type with no matching case returns an empty
        /// list rather than throwing. The three tag fields share one set, so a validator for any of
        /// them receives every tag.
        /// </summary>
        internal static IEnumerable<object> GetDataSet(IRatDocument document, ValidationXbrlItemTypeAndField itemType)
        {
            var list = new List<object>();
            switch (itemType)
            {
                case ValidationXbrlItemTypeAndField.Period_StartDate:
                    list.AddRange(document.Periods.Select(period => period));
                    break;

                case ValidationXbrlItemTypeAndField.Tuple:
                    list.AddRange(document.XbrlTuples.Items);
                    break;

                case ValidationXbrlItemTypeAndField.Tag_ElementName:
                case ValidationXbrlItemTypeAndField.Tag_ActualValue:
                case ValidationXbrlItemTypeAndField.Tag_DimensionDomainMember:
                    list.AddRange(document.XbrlTags.Items);
                    break;

                case ValidationXbrlItemTypeAndField.Entity_IdentifierSchemeValue:
                case ValidationXbrlItemTypeAndField.Entity_IdentifierValue:
                    // Many tags can point to the same entity, so Distinct keeps one entry per
                    // reference. For example, three tags that refer to two entities give two items
                    // to check.
                    list.AddRange(document.XbrlTags.Items.Select(tag => tag.EntityReference).Distinct());
                    break;

                case ValidationXbrlItemTypeAndField.Document_TaxonomyEntry:
                    list.AddRange(document.TaxonomyReferences.GetAllTaxonomies());
                    break;
            }
            return list;
        }
    }
}
