/*
 * Collects the taxonomy's validation rules for a document and returns them initialized in three
 * groups: normal rules, then outer-explosive rules, then inner-explosive rules. The scope
 * verificator first narrows the rules using the document's table codes, its non-empty table codes
 * and the optional single table. The excluded-rules filter then removes more. One cell codes cache
 * is built per call from the document and shared by the outer and inner initializers, which their
 * factories create fresh with that document and cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal sealed class DpmRulesInitializer : IDpmRulesInitializer
    {
        /// <summary>
        /// GetInitializedRules passes the document itself as the tables container, so a fresh cache
        /// comes from each document.
        /// </summary>
        private readonly Func<ITablesContainer, ITableCellCodesCache> _cellCodesCacheFactory;
        private readonly IDpmTaxonomyService _dpmTaxonomyService;
        private readonly ITableRetrieverService _tableRetrieverService;
        private readonly IRuleScopeVerificator _ruleScopeVerificator;
        private readonly IExcludedRulesFilter _excludedRulesFilter;
        /// <summary>
        /// The initializers come from factories on every call, which lets the explosive ones be
        /// bound to the current document and cache.
        /// </summary>
        private readonly Func<INormalRulesInitializer> _normalRulesInitializerFactory;
        private readonly Func<IRatDocument, ITableCellCodesCache, IInnerExplosiveRulesInitializer> _innerExplosiveRulesInitializerFactory;
        private readonly Func<IRatDocument, ITableCellCodesCache, IOuterExplosiveRulesInitializer> _outerExplosiveRulesInitializerFactory;

        public DpmRulesInitializer(
            Func<ITablesContainer, ITableCellCodesCache> cellCodesCacheFactory,
            IDpmTaxonomyService dpmTaxonomyService,
            ITableRetrieverService tableRetrieverService,
            IRuleScopeVerificator ruleScopeVerificator,
            IExcludedRulesFilter excludedRulesFilter,
            Func<INormalRulesInitializer> normalRulesInitializerFactory,
            Func<IRatDocument, ITableCellCodesCache, IInnerExplosiveRulesInitializer> innerExplosiveRulesInitializerFactory,
            Func<IRatDocument, ITableCellCodesCache, IOuterExplosiveRulesInitializer> outerExplosiveRulesInitializerFactory)
        {
            Ensure.That(cellCodesCacheFactory, nameof(cellCodesCacheFactory)).IsNotNull();
            Ensure.That(dpmTaxonomyService, nameof(dpmTaxonomyService)).IsNotNull();
            Ensure.That(tableRetrieverService, nameof(tableRetrieverService)).IsNotNull();
            Ensure.That(ruleScopeVerificator, nameof(ruleScopeVerificator)).IsNotNull();
            Ensure.That(excludedRulesFilter, nameof(excludedRulesFilter)).IsNotNull();
            Ensure.That(normalRulesInitializerFactory, nameof(normalRulesInitializerFactory)).IsNotNull();
            Ensure.That(innerExplosiveRulesInitializerFactory, nameof(innerExplosiveRulesInitializerFactory)).IsNotNull();
            Ensure.That(outerExplosiveRulesInitializerFactory, nameof(outerExplosiveRulesInitializerFactory)).IsNotNull();

            _cellCodesCacheFactory = cellCodesCacheFactory;
            _dpmTaxonomyService = dpmTaxonomyService;
            _tableRetrieverService = tableRetrieverService;
            _ruleScopeVerificator = ruleScopeVerificator;
            _excludedRulesFilter = excludedRulesFilter;
            _normalRulesInitializerFactory = normalRulesInitializerFactory;
            _innerExplosiveRulesInitializerFactory = innerExplosiveRulesInitializerFactory;
            _outerExplosiveRulesInitializerFactory = outerExplosiveRulesInitializerFactory;
        }

        public IEnumerable<IDpmValidationRule> GetInitializedRules(IRatDocument document, ITableReference singleTableToValidate)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // Filtered rules are materialized once so all three initializers read the same set
            // without querying the taxonomy again.
            IReadOnlyCollection<IDpmValidationRule> rulesForValidation = GetRulesForValidation(document, singleTableToValidate);
            // One cache per call, shared by the outer and inner explosive initializers.
            ITableCellCodesCache cellCodesCache = _cellCodesCacheFactory.Invoke(document);

            // Result order is normal, outer-explosive, then inner-explosive rules; only the outer
            // group receives singleTableToValidate.
            return GetNormalRules(rulesForValidation)
                .Concat(GetOuterExplosiveRules(rulesForValidation, document, cellCodesCache, singleTableToValidate))
                .Concat(GetInnerExplosiveRules(rulesForValidation, document, cellCodesCache));
        }

        private IReadOnlyCollection<IDpmValidationRule> GetRulesForValidation(IRatDocument document, ITableReference singleTableToValidate)
        {
            IEnumerable<IDpmValidationRule> rulesForTablesInDocument = GetRulesForDocumentTables(document, singleTableToValidate);
            // Exclusions apply after the scope check, and the survivors are copied into a
            // read-only collection.
            return _excludedRulesFilter.Filter(rulesForTablesInDocument, document).ToReadOnly();
        }

        private IEnumerable<IDpmValidationRule> GetRulesForDocumentTables(IRatDocument document, ITableReference singleTableToValidate)
        {
            // Both table code sets are fetched once and reused in the scope check of every rule.
            IReadOnlyCollection<string> allTableCodes = document.TableReferences.GetAllTableCodes();
            IReadOnlyCollection<string> nonEmptyTableCodes = _tableRetrieverService.GetNonEmptyTableCodes(document);
            
            // ToList runs the scope check for each rule once, here, rather than on every later
            // enumeration.
            return GetTaxonomyDpmValidationRules(document)
                .Where(rule => _ruleScopeVerificator.IsRuleValidForTables(rule, allTableCodes, nonEmptyTableCodes, singleTableToValidate))
                .ToList();
        }

        private IEnumerable<IDpmValidationRule> GetTaxonomyDpmValidationRules(IRatDocument document)
        {
            // OfType keeps only the taxonomy rules implementing this namespace's
            // IDpmValidationRule and drops the others.
            return _dpmTaxonomyService.GetTaxonomy(document).DpmValidationRules.OfType<IDpmValidationRule>();
        }

        

        private IEnumerable<IDpmValidationRule> GetNormalRules(IReadOnlyCollection<IDpmValidationRule> rules)
        {
            // A new normal-rules initializer is made per call; unlike the explosive ones it gets
            // neither the document nor the cache.
            return _normalRulesInitializerFactory().GetNormalRules(rules);
        }

        private IEnumerable<IDpmValidationRule> GetOuterExplosiveRules(
            IReadOnlyCollection<IDpmValidationRule> rules, 
            IRatDocument document, 
            ITableCellCodesCache cellCodesCache,
            ITableReference singleTableToValidate)
        {
            return _outerExplosiveRulesInitializerFactory(document, cellCodesCache).GetExplodedRules(rules, singleTableToValidate);
        }

        private IEnumerable<IDpmValidationRule> GetInnerExplosiveRules(
            IReadOnlyCollection<IDpmValidationRule> rules, 
            IRatDocument document, 
            ITableCellCodesCache cellCodesCache)
        {
            // The inner-explosive initializer takes no singleTableToValidate, so it works on the
            // filtered rule set alone.
            return _innerExplosiveRulesInitializerFactory(document, cellCodesCache).GetExplodedRules(rules);
        }
    }
}
