/*
 * Turns a taxonomy's DPM validation rules into the list that applies to the loaded entry point. A
 * resolver built per taxonomy by the injected factory first rewrites table aliases across the
 * whole rule list and then selects the rules for the entry point. An ExplodingRulesDetector then
 * marks those selected rules for explosion. The caller receives the same list objects that the
 * detector updated.
 */
namespace Validation.Taxonomy
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EnsureThat;

    using Data;
    using Validation.Contracts.DpmValidation;
    using Validation.Taxonomy.DpmRuleExplosion;
    #endregion

    internal sealed class DpmValidationRulesFilter : IDpmValidationRulesFilter
    {
        /// <summary>
        /// Builds a table alias resolver for one taxonomy, so each call to FilterRulesForEntryPoint
        /// gets its own resolver.
        /// </summary>
        private readonly Func<ApplicationTaxonomy, ITableAliasResolver> _tableAliasResolverFactory;

        public DpmValidationRulesFilter(Func<ApplicationTaxonomy, ITableAliasResolver> tableAliasResolverFactory)
        {
            Ensure.That(tableAliasResolverFactory, nameof(tableAliasResolverFactory)).IsNotNull();

            _tableAliasResolverFactory = tableAliasResolverFactory;
        }

        public IEnumerable<IDpmValidationRule> FilterRulesForEntryPoint(ApplicationTaxonomy taxonomy)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            var tableAliasResolver = _tableAliasResolverFactory(taxonomy);
            // OfType keeps only rules that implement the nested
            // DpmValidationRule.IDpmValidationRule interface and silently drops any others.
            var v2ValidationRules = taxonomy.DpmValidationRules.OfType<DpmValidationRule.IDpmValidationRule>().ToList();
            tableAliasResolver.ResolveTableAliasesInValidationRules(v2ValidationRules);
            // ToList makes the detector update, and the caller receive, one materialized set of
            // rule objects rather than each enumerating the resolver's sequence separately.
            var filteredRules = tableAliasResolver.GetRulesForLoadedEntryPoint(v2ValidationRules).ToList();

            var explodingRulesDetector = new ExplodingRulesDetector(taxonomy);

            explodingRulesDetector.UpdateRulesRequiredExplosion(filteredRules);

            return filteredRules;
        }
    }
}
