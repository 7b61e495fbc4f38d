/*
 * Turns a loaded domain calculation hierarchy into the editable contract model and then prepares
 * it in place. Parsing maps each domain section to a section whose Id is the section's role, and
 * each calculation recursively to a node carrying that Id. MergeRelatedSections folds sections
 * that share a common key into one main section. The Store methods copy the current order, rollup
 * type and parent path into Source properties. SetNumbersForDuplicateCalculationNodesInSections
 * numbers nodes whose Value repeats within a section. Every method except parsing changes the
 * hierarchy it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Extensions;
using MoreLinq;
using SuccincT.Options;
using Calculation = Calculations.Models.Hierarchy.Calculation;
using CalculationHierarchy = Calculations.Contracts.Models.CalculationHierarchy;
using CalculationSection = Calculations.Contracts.Models.CalculationSection;
using DomainCalculationHierarchy = Calculations.Models.Hierarchy.CalculationHierarchy;
using DomainCalculationSection = Calculations.Models.Hierarchy.CalculationSection;

namespace Calculations.Services
{
    internal sealed class CalculationHierarchyParser : ICalculationHierarchyParser
    {
        /// <summary>
        /// The sections are passed on as a lazy Select, and the severity is copied from the domain
        /// hierarchy.
        /// </summary>
        public CalculationHierarchy ParseCalculationHierarchy(DomainCalculationHierarchy calculationHierarchy)
        {
            var sections = calculationHierarchy.CalculationSections.Select(ParseCalculationSection);

            return new CalculationHierarchy(calculationHierarchy.Severity, sections);
        }

        public void MergeRelatedSections(CalculationHierarchy calculationHierarchy)
        {
            // Sections with the same key from GetCommonIdIfRequired form one group. GroupBy keeps
            // groups in the order their keys first appear, so the merged list keeps the original
            // section order.
            var sectionGroups = calculationHierarchy.CalculationSections.GroupBy(GetCommonIdIfRequired).ToList();
            var result = new List<CalculationSection>();

            foreach (var group in sectionGroups)
            {
                // The main section of a group is the one whose Id equals the key, or whose unique
                // code taken from its label equals the key. Only when TrySingle yields one is the
                // group merged; otherwise every section of the group is kept unchanged.
                if (group.TrySingle(s =>
                        string.Equals(group.Key, s.Id, StringComparison.Ordinal) ||
                        s.TryGetUniqueCodeFromLabel().Match(out var codeFromLabel) &&
                        string.Equals(group.Key, codeFromLabel, StringComparison.Ordinal))
                    .Match(out var mainSection))
                {
                    // The other sections' calculations are appended after the main section's own
                    // calculations. Their subtrees are moved to the main section's Id, and the
                    // merged section keeps the main section's Id, code and label.
                    var sectionsWithoutMain = group.Except(mainSection.Yield()).ToList();

                    result.Add(new CalculationSection(
                        mainSection.Id,
                        mainSection.Code,
                        mainSection.Calculations.Concat(GetCalculationsWithChangedSectionId(
                            sectionsWithoutMain, mainSection.Id)))
                    {
                        Label = mainSection.Label
                    });
                }
                else
                {
                    result.AddRange(group);
                }
            }

            // The section list is replaced in place, so anyone holding the hierarchy sees the
            // merged sections.
            calculationHierarchy.CalculationSections.Clear();
            calculationHierarchy.CalculationSections.AddRange(result);
        }

        public void StoreSectionsSourceProperties(CalculationHierarchy calculationHierarchy)
        {
            foreach (var section in calculationHierarchy.CalculationSections)
                section.SourceOrder = section.Order;
        }

        public void StoreCalculationsSourceProperties(CalculationHierarchy calculationHierarchy)
        {
            foreach (var node in calculationHierarchy.GetAllCalculationNodes())
            {
                // The node's path minus its last element is stored as the source path, together
                // with the current rollup type and order.
                node.SourcePathToNode = node.GetPath().SkipLast(1).ToList();
                node.SourceRollupType = node.RollupType;
                node.SourceOrder = node.Order;
            }
        }

        /// <summary>
        /// Inside each section, nodes are grouped by Value, and only groups with more than one node
        /// are numbered, from 1 in enumeration order; for example three nodes with the same Value
        /// get 1, 2 and 3. Nodes with a unique Value keep their SourceNumber, and equal values in
        /// different sections are numbered separately.
        /// </summary>
        public void SetNumbersForDuplicateCalculationNodesInSections(CalculationHierarchy calculationHierarchy)
        {
            foreach (var calculationSection in calculationHierarchy.CalculationSections)
            {
                var duplicateNodesGroups = GetDuplicateCalculationNodeGroups(calculationSection);
                foreach (var calculationNodes in duplicateNodesGroups)
                {
                    for (var i = 0; i < calculationNodes.Count; i++)
                    {
                        calculationNodes[i].SourceNumber = i + 1;
                    }
                }
            }

            IEnumerable<IReadOnlyList<CalculationNode>> GetDuplicateCalculationNodeGroups(
                CalculationSection calculationSection) =>
                calculationSection.GetAllCalculationNodes().GroupBy(cn => cn.Value)
                    .Where(t => t.Count() > 1)
                    .Select(v => v.ToList());
        }

        private static CalculationSection ParseCalculationSection(DomainCalculationSection calculationSection) =>
            new CalculationSection(calculationSection.Role,
                calculationSection.Calculations.Select(c => ParseCalculation(c, calculationSection.Role)))
            {
                Label = calculationSection.Label
            };

        private static CalculationNode ParseCalculation(Calculation calculation, string sectionId) =>
            new CalculationNode(
                sectionId,
                calculation.Weight,
                calculation.Value,
                calculation.Label,
                calculation.SourceId,
                calculation.Children.Select(c => ParseCalculation(c, sectionId)));

        /// <summary>
        /// If the last '/' segment of the Id has a digit, the key is the Id with its trailing
        /// letters cut off, so "roles/100A" and "roles/100B" both give "roles/100". Otherwise the
        /// key is the common code from the label, or the Id itself when there is none.
        /// </summary>
        private static string GetCommonIdIfRequired(CalculationSection calculationSection) =>
            calculationSection.Id.Split('/').Last().Any(char.IsDigit)
                ? GetIdWithoutEndEnglishLetters(calculationSection.Id)
                : calculationSection.TryGetCommonCodeFromLabel().OrValue(calculationSection.Id);

        private static string GetIdWithoutEndEnglishLetters(string id)
        {
            // The loop walks back over trailing letters. Since the only caller passes Ids whose
            // last segment has a digit, it stops at that digit and never runs past the start of
            // the string. char.IsLetter matches any Unicode letter, not only English ones.
            var lastIndex = id.Length;
            while (char.IsLetter(id[lastIndex - 1]))
                lastIndex--;

            return id.Substring(0, lastIndex);
        }

        private static IEnumerable<CalculationNode>
            GetCalculationsWithChangedSectionId(IEnumerable<CalculationSection> sections, string sectionId)
        {
            // This is a lazy iterator, so the section Id of each moved calculation changes only
            // when the sequence is enumerated.
            foreach (var calculation in sections.SelectMany(c => c.Calculations))
            {
                calculation.ChangeSectionIdInSubtree(sectionId);
                yield return calculation;
            }
        }
    }
}
