/*
 * Brings the core and extension calculation hierarchies in line with a taxonomy's presentation
 * tree. Core sections that no longer belong are removed, the remaining core sections are
 * reordered, and hierarchy, section and node labels are copied from matching taxonomy nodes.
 * SynchronizeWithFreeFormatTaxonomyPresentation runs removal, sorting and relabelling in that
 * order, and the order matters: sorting by presentation position relies on removal having dropped
 * every section missing from the presentation. The entry points repository decides both which
 * sections survive and how they are sorted. When it is empty the presentation tree rules;
 * otherwise the entry point's section list and label order do. Extension labels are updated only
 * when the taxonomy supports extensions.
 */
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Repositories;
using Common;
using Common.Extensions;
using Common.Helpers;
using Data;
using EnsureThat;
using System;
using System.Linq;
using System.Collections.Generic;
using TaxonomyData;
using SuccincT.Options;

    namespace Calculations.Services
    {
        /// <summary>
        /// Synchronizes calculation hierarchies with the presentation hierarchy
        /// </summary>
        internal sealed class CalculationHierarchySynchronizationService :
            ICalculationHierarchySynchronizationService
        {
            private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;

            private readonly ICalculationEntryPointsRepository _calculationEntryPointsRepository;

            private readonly Repositories.IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

            private readonly IContext _context;

            /// <summary>
            /// Creates a new CalculationHierarchySynchronizationService instance
            /// </summary>
            public CalculationHierarchySynchronizationService(
                ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
                ICalculationEntryPointsRepository calculationEntryPointsRepository,
                Repositories.IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository,
                IContext context)
            {
                Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
                Ensure.That(calculationEntryPointsRepository, nameof(calculationEntryPointsRepository)).IsNotNull();
                Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
                Ensure.That(context, nameof(context)).IsNotNull();

                _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
                _calculationEntryPointsRepository = calculationEntryPointsRepository;
                _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
                _context = context;
            }

            /// <summary>
            /// Synchronizes the calculation hierarchy with the specified free format XBRL taxonomy
            /// </summary>
            public void SynchronizeWithFreeFormatTaxonomyPresentation(ApplicationTaxonomy taxonomy)
            {
                // When the core hierarchy equals CalculationHierarchy.Empty there is nothing to
                // synchronize, so the extension hierarchy is also left untouched.
                if (_coreCalculationsHierarchyRepository.CalculationHierarchy == CalculationHierarchy.Empty)
                {
                    return;
                }

                // Single throws unless the presentation has exactly one top-level child; that
                // child's children are treated as the sections.
                var presentationHierarchyRoot = taxonomy.Presentation.Children.Single();

                // ToDictionary throws if two presentation sections share an Id.
                var presentationSectionsById = presentationHierarchyRoot.Children.ToDictionary(sn => sn.Id);

                // The taxonomy's Label is the entry point id that the entry points repository is
                // asked about.
                RemoveExcessCoreCalculationSections(taxonomy.Label, presentationSectionsById);

                SortCoreCalculationSections(presentationHierarchyRoot);

                UpdateLabels(taxonomy, _coreCalculationsHierarchyRepository.CalculationHierarchy, presentationHierarchyRoot, presentationSectionsById);

                if (!taxonomy.IsTaxonomyExtensionSupported)
                {
                    return;
                }

                // Extension sections are matched against the taxonomy's extension section nodes,
                // while the hierarchy label still comes from the presentation root.
                var extensionSectionNodesById = taxonomy.ExtensionSectionNodes.ToDictionary(sn => sn.Id);

                UpdateLabels(taxonomy, _extensionCalculationHierarchyRepository.CalculationHierarchy, presentationHierarchyRoot, extensionSectionNodesById);
            }

            private void RemoveExcessCoreCalculationSections(
                string entryPointId,
                IReadOnlyDictionary<string, TaxonomyNode> presentationSectionsById)
            {
                // ToList takes a snapshot, so sections can be removed from the live collection
                // inside the loop without breaking enumeration.
                foreach (var calculationSection in _coreCalculationsHierarchyRepository.CalculationHierarchy.CalculationSections.ToList())
                {
                    // A section is kept if it appears in the presentation (when there are no entry
                    // points) or is listed for this entry point (when there are); every other
                    // section is removed.
                    if (_calculationEntryPointsRepository.IsEmpty && presentationSectionsById.ContainsKey(calculationSection.Id))
                    {
                        continue;
                    }

                    if (!_calculationEntryPointsRepository.IsEmpty &&
                        _calculationEntryPointsRepository.ContainsSection(entryPointId, calculationSection.Id))
                    {
                        continue;
                    }

                    _coreCalculationsHierarchyRepository.CalculationHierarchy.CalculationSections.Remove(calculationSection);
                }
            }

            private void SortCoreCalculationSections(TaxonomyNode presentationHierarchyRoot)
            {
                // With no entry points, sections follow presentation order. For example,
                // presentation children A, B, C get indices 0, 1, 2, so core sections C, A sort to
                // A, C.
                if (_calculationEntryPointsRepository.IsEmpty)
                {
                    var sectionIndicesById = presentationHierarchyRoot.Children
                        .Select((sn, i) => (SectionNode: sn, Index: i))
                        .ToDictionary(snwi => snwi.SectionNode.Id, snwi => snwi.Index);

                    // The index lookup would throw for a section absent from the presentation,
                    // which the earlier removal step rules out in this branch.
                    _context.Invoke(
                        () => _coreCalculationsHierarchyRepository.CalculationHierarchy.CalculationSections.Sort((x, y) => sectionIndicesById[x.Id].CompareTo(sectionIndicesById[y.Id])));

                    return;
                }

                // With entry points, sections are ordered by label using the invariant culture
                // rather than by presentation position.
                _context.Invoke(() => _coreCalculationsHierarchyRepository.CalculationHierarchy.CalculationSections.Sort((x, y) => String.Compare(x.Label, y.Label, StringComparison.InvariantCulture)));
            }

            private void UpdateLabels(
                ApplicationTaxonomy taxonomy,
                CalculationHierarchy calculationHierarchy,
                TaxonomyNodeBase presentationHierarchyRoot,
                IReadOnlyDictionary<string, TaxonomyNode> presentationSectionsById)
            {
                // The hierarchy takes the root's DisplayLabel, whereas sections and nodes below
                // take StandardLabel.
                calculationHierarchy.Label = presentationHierarchyRoot.DisplayLabel;

                foreach (var calculationSection in calculationHierarchy.CalculationSections)
                {
                    // Sections with no matching section node keep their current labels, including
                    // those of all their nodes.
                    if (!presentationSectionsById.TryGetValue(calculationSection.Id, out var sectionNode))
                    {
                        continue;
                    }

                    calculationSection.Label = sectionNode.StandardLabel;

                    // GetAllCalculationNodes covers the section's nodes at every depth, not just
                    // the top level.
                    foreach (var calculationNode in calculationSection.GetAllCalculationNodes())
                    {
                        // A node with a core section code matches a taxonomy node by section code;
                        // otherwise it matches one in the same section as the calculation. If
                        // nothing matches, the node's label stays as it was.
                        taxonomy.GetTaxonomyNodesByElementName(calculationNode.Value)
                            .TryFirst(tn =>
                                calculationNode.CoreSectionCode.Match(out var coreSectionCode)
                                    ? tn.GetSectionCode() == coreSectionCode
                                    : tn.GetSectionNode().Id == calculationSection.Id)
                            .MatchExec(tn => calculationNode.Label = tn.StandardLabel);
                    }
                }
            }
        }
    }
