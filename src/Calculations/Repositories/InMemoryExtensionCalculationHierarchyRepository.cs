/*
 * Lets the in-memory hierarchy be edited after Initialize, keeping the section map, the node-id
 * map and the value map in step by hand. GetOrCreateCalculationSection returns an existing
 * section, or inserts a new one in label order and registers it. The Add and Remove cache methods
 * let callers mirror node changes, with AddToCaches and RemoveFromCaches covering both node maps.
 * UpdateCalculationSectionIds re-keys every section and its value group after the ids change.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Extensions;
using MoreLinq;

namespace Calculations.Repositories
{
    internal sealed class
        InMemoryExtensionCalculationHierarchyRepository : InMemoryCalculationHierarchyRepositoryBase, IExtensionCalculationHierarchyRepository
    {
        public CalculationSection GetOrCreateCalculationSection(TaxonomyData.TaxonomyNode extensionSectionNode)
        {
            // A section that already exists under this id is returned unchanged.
            if (TryFindCalculationSection(extensionSectionNode.Id).Match(out var section))
            {
                return section;
            }

            section = new CalculationSection(extensionSectionNode.Id)
            {
                Label = extensionSectionNode.DisplayLabel
            };
            var calculationSections =
                CalculationHierarchy.CalculationSections;
            // The first section added to an empty hierarchy also marks the hierarchy as expanded.
            if (calculationSections.IsEmpty())
            {
                calculationSections.Add(section);
                CalculationHierarchy.IsExpanded = true;
            }
            else
            {
                // Sorts the current sections plus the new one by label and takes the new one's
                // position. For example, labels A and C plus a new B give index 1, so B lands
                // between A and C. The result follows label order only if the existing list is
                // already sorted, and a new section with an equal label goes after the existing
                // ones.
                var index = calculationSections
                    .Concat(section)
                    .OrderBy(cs => cs.Label)
                    .ToList()
                    .IndexOf(section);

                calculationSections.Insert(index, section);
            }

            // Only the section map is updated here; this section gets a value group when its first
            // node goes through AddToValueCache.
            AddToSectionCache(section);

            return section;
        }

        public void AddToSectionCache(CalculationSection calculationSection)
        {
            // Dictionary.Add throws if a section with this id is already cached.
            CalculationSectionsById.Add(calculationSection.Id, calculationSection);
        }

        public void RemoveFromSectionCache(CalculationSection calculationSection)
        {
            CalculationSectionsById.Remove(calculationSection.Id);
            // Only section-level entries are removed; the section's nodes stay in the id map
            // unless RemoveFromIdCache is called for each of them.
            CalculationNodesByValueBySectionId.Remove(calculationSection.Id);
        }

        public void AddToCaches(CalculationNode calculationNode)
        {
            AddToIdCache(calculationNode);
            AddToValueCache(calculationNode);
        }

        public void AddToIdCache(CalculationNode calculationNode)
        {
            CalculationNodesById.Add(calculationNode.Id, calculationNode);
        }

        public void AddToValueCache(CalculationNode calculationNode)
        {
            // Creates the section's value group the first time a node of that section is added.
            if (!CalculationNodesByValueBySectionId.TryGetValue(calculationNode.SectionId, out var calculationNodesByValue))
            {
                CalculationNodesByValueBySectionId.Add(calculationNode.SectionId, calculationNodesByValue = new Dictionary<string, List<CalculationNode>>());
            }

            calculationNodesByValue.AddToCache(calculationNode.Value, calculationNode);
        }

        public void RemoveFromCaches(CalculationNode calculationNode)
        {
            RemoveFromIdCache(calculationNode);
            RemoveFromValueCache(calculationNode);
        }

        public void RemoveFromIdCache(CalculationNode calculationNode)
        {
            CalculationNodesById.Remove(calculationNode.Id);
        }

        public void RemoveFromValueCache(CalculationNode calculationNode)
        {
            // There is nothing to remove when the section has no value group.
            if (!CalculationNodesByValueBySectionId.TryGetValue(calculationNode.SectionId, out var calculationNodesByValue))
            {
                return;
            }

            calculationNodesByValue.RemoveFromCache(calculationNode.Value, calculationNode);
        }

        public void UpdateCalculationSectionIds(IDictionary<string, string> newSectionIdsByOldId)
        {
            foreach (var section in CalculationHierarchy.CalculationSections)
            {
                var oldSectionId = section.Id;
                // Every section id must be a key of the map, or the indexer throws
                // KeyNotFoundException. The Add below throws if a new id equals another section's
                // id that is still in the map; for example, swapping ids A and B fails on the
                // first section. Sections without a value group are re-keyed only in the section
                // map.
                section.ChangeSectionId(newSectionIdsByOldId[section.Id]);

                // Remove and update section Id in section cache
                CalculationSectionsById.Remove(oldSectionId);
                CalculationSectionsById.Add(section.Id, section);

                // Remove and update section Id in Value cache
                if (CalculationNodesByValueBySectionId.TryGetValue(oldSectionId, out var calculationNodeValueCache))
                {
                    CalculationNodesByValueBySectionId.Remove(oldSectionId);
                    CalculationNodesByValueBySectionId.Add(section.Id, calculationNodeValueCache);
                }
            }
        }
    }
}
