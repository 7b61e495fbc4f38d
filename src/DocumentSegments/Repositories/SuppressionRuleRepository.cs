/*
 * Supplies the suppression rules for document segments. One built-in rule is held by this instance
 * and always comes first, followed by the current document's content suppression rules converted
 * by the mapper. Both lookups read the current document at call time, so the custom rules follow
 * whichever document is current. The built-in rule stays fixed for the repository's lifetime.
 */
namespace DocumentSegments.Repositories
{
    using EnsureThat;
    using MoreLinq;
    using Common.Extensions;
    using Data.DocumentSegments;
    using Data.Interfaces;
    using global::Services.Contracts.CurrentDocument;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class SuppressionRuleRepository : ISuppressionRuleRepository
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISuppressionRuleMapper _mapper;
        /// <summary>
        /// Created once per repository with a fresh Guid, so its id differs between repository
        /// instances and is not stored in any document.
        /// </summary>
        private readonly SuppressionRule _suppressIfAllNumericsAreZeroRule;

        public SuppressionRuleRepository(
            ICurrentDocumentService currentDocumentService,
            ISuppressionRuleMapper mapper,
            ICustomValidationRuleFactory customValidationRuleFactory)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(mapper, nameof(mapper)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _mapper = mapper;
            _suppressIfAllNumericsAreZeroRule = CreateSuppressIfAllNumericsAreZeroRule();
        }
        public IReadOnlyCollection<SuppressionRule> GetSuppressionRules()
        {
            // Yield wraps the built-in rule as a one-item sequence so it always comes first. If
            // the document has no content suppression rules, the result holds just that one rule.
            return _suppressIfAllNumericsAreZeroRule.Yield()
                .Concat(_currentDocumentService.CurrentDocument.CustomValidationRules
                    .GetContentSuppressionRules()
                    .Select(_mapper.Map))
                .ToReadOnly();
        }

        public SuppressionRule FindSuppressionRule(Guid suppressionRuleId)
        {
            // The built-in rule lives only in this instance, so its id is checked before falling
            // back to the document's custom validation rules.
            if (suppressionRuleId == _suppressIfAllNumericsAreZeroRule.Id)
            {
                return _suppressIfAllNumericsAreZeroRule;
            }

            var rule = _currentDocumentService.CurrentDocument.CustomValidationRules
                .Find(suppressionRuleId);

            // Mapping turns the found rule into a Custom suppression rule.
            return _mapper.Map(rule);
        }

        private SuppressionRule CreateSuppressIfAllNumericsAreZeroRule()
        {
            return new SuppressionRule(Guid.NewGuid(), SuppressionRuleType.SegmentItemSingleton)
            {
                Name = Properties.Resources.SuppressIfAllNumericsAreZero
            };
        }
    }
}
