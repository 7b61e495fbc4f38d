/*
 * Makes sure a monetary extension taxonomy node has calculation nodes in its extension section's
 * calculation hierarchy. One public entry point works from a document's XBRL tags and the other
 * from a taxonomy node plus an extension section id. Both resolve the extension node and an
 * optional core section, then call a shared private worker. The worker stops for non-monetary
 * types or when nodes already exist for that section and name. Otherwise it gets or creates the
 * section and either clones the core calculation nodes without children or adds one standalone
 * node, registering each in the repository caches.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Services;
using Calculations.Repositories;
using Common.Constants;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using TaxonomyData;
using TaxonomyData.Enums;
using SuccincT.Options;
using Calculations.Contracts.Models;
using static EnsureThat.Ensure;
using static SuccincT.Options.OptionExtensionsForOption;
using static Common.Extensions.OptionExtensions;

namespace Calculations.Services
{
    internal sealed class ExtensionCalculationNodeAddingService : IExtensionCalculationNodeAddingService
    {
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly Repositories.IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        public ExtensionCalculationNodeAddingService(ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
                                                     Repositories.IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository,
                                                     IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            // EnsureThat throws ArgumentNullException here, so a missing dependency fails at
            // construction rather than on first use.
            Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();

            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
            _documentTaxonomyFinder = documentTaxonomyFinder;
        }

        public void AddCalculationNodesIfNeeded(IRatDocument document, IReadOnlyCollection<IXbrlTag> tags)
        {
            // A document whose taxonomy can't be found, or whose taxonomy doesn't support
            // extensions, is skipped for all of its tags.
            if (!_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out var taxonomy) || !taxonomy.IsTaxonomyExtensionSupported)
            {
                return;
            }

            foreach (var tag in tags)
            {
                // The core section comes from the tag's core section id. When that yields no
                // section, the worker falls back to a standalone node.
                AddCalculationNodesIfNeeded(FindExtensionTaxonomyNode(taxonomy, tag), tag.CoreSectionNodeId.AsStringOption().FastMap(taxonomy.GetSectionNodeById));
            }
        }

        public void AddCalculationNodesIfNeeded(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode, string extensionSectionNodeId)
        {
            AddCalculationNodesIfNeeded(ToExtensionTaxonomyNodeIfNeeded(taxonomy, taxonomyNode, extensionSectionNodeId), TryGetCoreSectionNode(taxonomy, taxonomyNode));
        }

        private void AddCalculationNodesIfNeeded(TaxonomyNode extensionTaxonomyNode, Option<TaxonomyNode> coreSectionNode)
        {
            if (!XbrliItemTypeNames.IsMonetaryBased(extensionTaxonomyNode.Type))
            {
                return;
            }

            var extensionSectionNode = extensionTaxonomyNode.GetSectionNode();
            // Because of this check, repeated calls for the same section and element name add
            // nothing more.
            if (_extensionCalculationHierarchyRepository.DoesContainCalculationNodes(extensionSectionNode.Id, extensionTaxonomyNode.Name))
            {
                return;
            }

            var extensionCalculationSection = _extensionCalculationHierarchyRepository.GetOrCreateCalculationSection(extensionSectionNode);

            // Cloning needs both a core section and core calculation nodes stored under this
            // element name in that section. If either is missing, the worker takes the fallback
            // branch.
            if (coreSectionNode.Match(out var coreSection) && _coreCalculationsHierarchyRepository.TryGetCalculationNodes(coreSection.Id, extensionTaxonomyNode.Name, out var coreCalculationNodes))
            {
                foreach (var coreCalculationNode in coreCalculationNodes)
                {
                    // The clone drops its children and is attached to the extension section id.
                    // CoreSectionCode records which core section it came from.
                    var extensionCalculationNode = coreCalculationNode.CreateCloneWithoutChildren(extensionCalculationSection.Id);
                    extensionCalculationNode.CoreSectionCode = coreSection.GetSectionCode();

                    extensionCalculationSection.Calculations.Add(extensionCalculationNode);
                    _extensionCalculationHierarchyRepository.AddToCaches(extensionCalculationNode);
                }
            }
            else
            {
                // Fallback when no core nodes exist: one node with no children that rolls up into
                // nothing yet, so its weight doesn't contribute to a total.
                var calculationNode = new CalculationNode(extensionCalculationSection.Id,
                    RollupType.NotApplicable.GetWeight(),
                    extensionTaxonomyNode.Name,
                    extensionTaxonomyNode.StandardLabel,
                    extensionTaxonomyNode.Id,
                    Enumerable.Empty<CalculationNode>());

                extensionCalculationSection.Calculations.Add(calculationNode);
                _extensionCalculationHierarchyRepository.AddToCaches(calculationNode);
            }
        }

        private static TaxonomyNode FindExtensionTaxonomyNode(ApplicationTaxonomy taxonomy, IXbrlTag tag)
        {
            return FindExtensionTaxonomyNode(taxonomy, tag.ElementName, tag.ExtensionSectionNodeId);
        }

        private static TaxonomyNode FindExtensionTaxonomyNode(ApplicationTaxonomy taxonomy, string taxonomyNodeName, string extensionSectionNodeId)
        {
            // First throws InvalidOperationException when no extension node with this element name
            // lies in the given section, so callers must pass a pairing that exists.
            return taxonomy.GetExtensionTaxonomyNodesByElementName(taxonomyNodeName)
                           .First(tn => tn.GetSectionNode().Id == extensionSectionNodeId);
        }

        private static TaxonomyNode ToExtensionTaxonomyNodeIfNeeded(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode, string extensionSectionNodeId)
        {
            // An extension node already in the requested section is used directly. Anything else,
            // including a core node, is swapped for the extension node of the same name in that
            // section.
            if (taxonomyNode.IsExtension && taxonomyNode.GetSectionNode().Id == extensionSectionNodeId)
            {
                return taxonomyNode;
            }

            return FindExtensionTaxonomyNode(taxonomy, taxonomyNode.Name, extensionSectionNodeId);
        }

        private static Option<TaxonomyNode> TryGetCoreSectionNode(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode)
        {
            // A core node's own section is its core section. An extension node uses its stored
            // CoreSectionCode and gets none when that code is absent.
            if (!taxonomyNode.IsExtension)
            {
                return taxonomyNode.GetSectionNode();
            }

            return taxonomyNode.CoreSectionCode.FastMap(taxonomy.GetSectionNodeByCode);
        }
    }
}
