/*
 * Produces validation results for the extension calculation hierarchy of a document whose taxonomy
 * supports extensions. GetCalculationErrors walks each section's calculation trees, and
 * ValidateCalculations recurses through every node. Each parent and its direct children go to
 * ValidateCalculationRelationships, which resolves both ends to extension taxonomy nodes and
 * document tag anchors, then runs the balance and period checks on each parent-child pair. A
 * balance conflict yields a blocking failure and a period mismatch a non-blocking one; both carry
 * the pair's anchor ids and the child node's id. Nothing is validated until the returned sequence
 * is enumerated.
 */
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Contracts.Services;
using Calculations.Models;
using Common.Extensions;
using Common.Helpers;
using Data;
using EnsureThat;
using MoreLinq;
using Services.Contracts;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using TaxonomyData;
using TaxonomyData.Enums;
using Validation.Contracts;

using ValidationResult = Validation.Contracts.ValidationResult;
using CalculationsResource = Calculations.Properties.Resources;

namespace Calculations.Services
{
    /// <summary>
    /// Handles validating calculation hierarchies
    /// </summary>
    internal sealed class CalculationHierarchyValidationService :
        ICalculationHierarchyValidationService
    {
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        /// <summary>
        /// Creates a new CalculationHierarchyValidationService instance
        /// </summary>
        public CalculationHierarchyValidationService(
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        /// <summary>
        /// Retrieves all validation errors for relationships in the specified document
        /// </summary>
        public IEnumerable<IValidationResult> GetCalculationErrors(IRatDocument document)
        {
            // No taxonomy found for the document, or a taxonomy without extension support, yields
            // an empty result rather than an error.
            if (!_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out var taxonomy) ||
                !taxonomy.IsTaxonomyExtensionSupported)
            {
                return Enumerable.Empty<IValidationResult>();
            }

            var calculationSections = _extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections;

            // The closure binds the document, so the static helpers below only need a taxonomy
            // node to find its anchors.
            Func<TaxonomyNode, IReadOnlyCollection<ITagAnchor>> findTagAnchors = tn => FindTagAnchors(document, tn);

            // Each top-level calculation of each section starts a recursive walk. The section code
            // travels down with it because period failures use it in their category.
            return calculationSections
                .SelectMany(cs => cs.Calculations.SelectMany(cn =>
                    ValidateCalculations(taxonomy, findTagAnchors, cs.Code, cn)));
        }

        private static IReadOnlyCollection<ITagAnchor> FindTagAnchors(IRatDocument document, TaxonomyNode taxonomyNode)
        {
            // Only facts tagged against the same extension section as the taxonomy node count, so
            // a concept used in several sections gets separate anchor sets.
            var sectionId = taxonomyNode.GetSectionNode().Id;
            var xbrlTags = document.XbrlTags.GetFactsByElementName(taxonomyNode.Name);

            // DistinctBy on the anchor Id means an anchor referenced by several facts is reported
            // once.
            return xbrlTags
                .OfType<IXbrlTag>()
                .Where(t => t.ExtensionSectionNodeId == sectionId)
                .Select(t => document.TagAnchors.Find(t.AnchorRef))
                .DistinctBy(ta => ta.Id)
                .ToReadOnly();
        }

        private static IEnumerable<IValidationResult> ValidateCalculations(
            ApplicationTaxonomy taxonomy,
            Func<TaxonomyNode, IReadOnlyCollection<ITagAnchor>> findTagAnchors,
            string sectionCode,
            CalculationNode calculationNode)
        {
            // Each node checks only its direct children and then recurses into them, so every
            // parent-child pair is checked exactly once and a leaf adds nothing. Balances are
            // checked before periods for each pair.
            return ValidateCalculationRelationships(taxonomy, findTagAnchors, calculationNode, ValidateBalances, CreateValidatePeriods(sectionCode))
                .Concat(calculationNode.Children.SelectMany(c =>
                    ValidateCalculations(taxonomy, findTagAnchors, sectionCode, c)));

            // The local function captures the section code, turning the two-argument
            // ValidatePeriods into the one-argument form the validator list expects.
            Func<CalculationRelationship, Option<IValidationResult>> CreateValidatePeriods(string periodSectionCode)
            {
                return _ => ValidatePeriods(_, periodSectionCode);
            }
        }

        /// <summary>
        /// Validates all of the specified calculation's relationships
        /// </summary>
        private static IEnumerable<IValidationResult> ValidateCalculationRelationships(
            ApplicationTaxonomy taxonomy,
            Func<TaxonomyNode, IReadOnlyCollection<ITagAnchor>> findTagAnchors,
            CalculationNode calculationNode,
            params Func<CalculationRelationship, Option<IValidationResult>>[] validateRelationshipFuncs)
        {
            // Every validator result is collected as an Option; Choose at the end keeps only the
            // failures that are present.
            var results = new List<Option<IValidationResult>>();

            // The parent's taxonomy node and anchors are resolved once and shared by every child
            // relationship.
            var parentTaxonomyNode = FindTaxonomyNode(taxonomy, calculationNode);
            var parentTagAnchors = findTagAnchors(parentTaxonomyNode);

            foreach (var childCalculationNode in calculationNode.Children)
            {
                var childTaxonomyNode = FindTaxonomyNode(taxonomy, childCalculationNode);
                var relationship = new CalculationRelationship(
                    calculationNode,
                    parentTaxonomyNode,
                    childCalculationNode,
                    childTaxonomyNode,
                    parentTagAnchors,
                    findTagAnchors(childTaxonomyNode));

                // Results come out grouped per child, in the order the validators were passed.
                foreach (var func in validateRelationshipFuncs)
                {
                    results.Add(func(relationship));
                }
            }

            return results.Choose();
        }

        /// <summary>
        /// First throws if no extension taxonomy node with the node's element name lies in the
        /// node's own section.
        /// </summary>
        private static TaxonomyNode FindTaxonomyNode(ApplicationTaxonomy taxonomy, CalculationNode calculationNode) =>
            taxonomy.GetExtensionTaxonomyNodesByElementName(calculationNode.Value)
                .First(tn => tn.GetSectionNode().Id == calculationNode.SectionId);

        /// <summary>
        /// Validates that normal opposite positives and normal positives are not combined
        /// and that normal opposite negatives and normal negatives are not combined
        /// </summary>
        private static Option<IValidationResult> ValidateBalances(CalculationRelationship relationship)
        {
            // Same balance on both sides must not be subtracted. For example, with a credit
            // parent, a credit child of weight -1 fails, while weight 1 or 0 passes.
            if ((relationship.ParentTaxonomyNode.Balance == BalanceType.Credit && relationship.ChildTaxonomyNode.Balance == BalanceType.Credit) ||
                (relationship.ParentTaxonomyNode.Balance == BalanceType.Debit && relationship.ChildTaxonomyNode.Balance == BalanceType.Debit))
            {
                return relationship.ChildCalculationNode.Weight < 0 ?
                    CreateBalancesFailValidationResult(relationship).Some() :
                    Option<IValidationResult>.None();
            }

            // Opposite balances must not be added. For example, with a debit parent, a credit
            // child of weight 1 fails, while weight -1 or 0 passes.
            if ((relationship.ParentTaxonomyNode.Balance == BalanceType.Credit && relationship.ChildTaxonomyNode.Balance == BalanceType.Debit) ||
                 (relationship.ParentTaxonomyNode.Balance == BalanceType.Debit && relationship.ChildTaxonomyNode.Balance == BalanceType.Credit))
            {
                return relationship.ChildCalculationNode.Weight > 0 ?
                    CreateBalancesFailValidationResult(relationship).Some() :
                    Option<IValidationResult>.None();
            }

            // Pairs where either side is neither credit nor debit are not checked for weight.
            return Option<IValidationResult>.None();
        }

        /// <summary>
        /// The message pattern is filled with child label, child balance, parent label, parent
        /// balance and the child's rollup type, with balance descriptions lowercased.
        /// </summary>
        private static IValidationResult CreateBalancesFailValidationResult(CalculationRelationship relationship) =>
            new ValidationResult
            {
                Result = ValidationResultType.FailBlocking,
                Category = CalculationsResource.InvalidCalculationWeightCategory,
                Message = String.Format(CalculationsResource.InvalidCalculationWeightValidationMessagePattern,
                    relationship.ChildCalculationNode.Label,
                    relationship.ChildTaxonomyNode.Balance.GetDescription().ToLower(),
                    relationship.ParentCalculationNode.Label,
                    relationship.ParentTaxonomyNode.Balance.GetDescription().ToLower(),
                    relationship.ChildCalculationNode.RollupType),
                AnchorIds = relationship.GetAllTagAnchorIds(),
                CalculationNodeId = relationship.ChildCalculationNode.Id
            };

        /// <summary>
        /// Validates that parent calculations and child calculations share the same XBRL context type
        /// </summary>
        private static Option<IValidationResult> ValidatePeriods(CalculationRelationship relationship, string sectionCode) =>
            relationship.ParentTaxonomyNode.PeriodType == relationship.ChildTaxonomyNode.PeriodType ?
                Option<IValidationResult>.None() :
                CreatePeriodsFailValidationResult(relationship, sectionCode).Some();

        /// <summary>
        /// The category combines the section code and parent label so the failure points to a
        /// specific calculation. The message then lists the parent's period type before the
        /// child's.
        /// </summary>
        private static IValidationResult CreatePeriodsFailValidationResult(CalculationRelationship relationship, string sectionCode) =>
            new ValidationResult
            {
                Result = ValidationResultType.FailNonBlocking,
                Category = String.Format(CalculationsResource.CalculationIdPattern, sectionCode, relationship.ParentCalculationNode.Label),
                Message = String.Format(CalculationsResource.InconsistentCalculationPeriodValidationMessagePattern,
                    relationship.ParentCalculationNode.Label,
                    relationship.ParentTaxonomyNode.PeriodType.GetDescription().ToLower(),
                    relationship.ChildCalculationNode.Label,
                    relationship.ChildTaxonomyNode.PeriodType.GetDescription().ToLower()),
                AnchorIds = relationship.GetAllTagAnchorIds(),
                CalculationNodeId = relationship.ChildCalculationNode.Id
            };
    }
}
