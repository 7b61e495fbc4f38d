/*
 * Finds facts that count as the same under FactDuplicationComparer and either returns the groups
 * with more than one member or reduces every group to one fact. For a numeric group the chosen
 * fact is the tag whose anchor data shows the most decimals, with ties going to the smallest
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Enums;
using Tagging.Contracts;
using SuccincT.Functional;

namespace Tagging
{
    internal sealed class DuplicateFactsService: IDuplicateFactsService
    {
        /// <summary>
        /// Groups are built lazily when enumerated; facts with no duplicate are left out.
        /// </summary>
        public IEnumerable<IEnumerable<IXbrlFact>> GetDuplicatedFactGroups(IEnumerable<IXbrlFact> facts)
        {
            return facts
                .GroupBy(f => f, new FactDuplicationComparer())
                .Where(group => group.Count() > 1);
        }

        public IEnumerable<IXbrlFact> FilterOutDuplicatedFacts(IEnumerable<IXbrlFact> facts, IRatDocument document) =>
            facts.GroupBy(f => f, new FactDuplicationComparer()).Select(g =>
                GetSingleFact(g.ToReadOnly(), document));

        /// <summary>
        /// The collection must not be empty, since First is taken before anything else; only the
        /// first fact's DataType decides whether the numeric rule applies.
        /// </summary>
        public IXbrlFact GetSingleFact(IReadOnlyCollection<IXbrlFact> duplicatedFacts, IRatDocument document)
        {
            var chosenFact = duplicatedFacts.First();

            if (duplicatedFacts.Count != 1 && chosenFact.DataType == DataType.Numeric)
            {
                return GetNumericWithMaximalDecimals(duplicatedFacts, document);
            }

            return chosenFact;
        }

        /// <summary>
        /// Only IXbrlTag entries are ranked, each through the data of the anchor named by its
        /// AnchorRef; if there are none the first fact is returned.
        /// </summary>
        private static IXbrlFact GetNumericWithMaximalDecimals(IReadOnlyCollection<IXbrlFact> facts, IRatDocument document)
        {
            var tags = facts.OfType<IXbrlTag>().ToReadOnly();

            if (!tags.Any())
            {
                return facts.First();
            }

            return tags
                .OrderByDescending(x => GetDataObject(x, document)
                    .Into(GetDecimals))
                .ThenBy(x => GetDataObject(x, document).Into(GetDisplayValue))
                .First();
        }

        private static IGenericDataObject GetDataObject(IXbrlTag tag, IRatDocument document) =>
            document.TagAnchors.Find(tag.AnchorRef).Data;

        /// <summary>
        /// Example: SignificantDecimals 2 with DestinationScale 3 gives -1, which ranks below 0
        /// from SignificantDecimals 0 and DestinationScale 0.
        /// </summary>
        private static long GetDecimals(IGenericDataObject data) =>
            data.DisplayFormat.SignificantDecimals - data.DestinationScale.Value;

        private static object GetDisplayValue(IGenericDataObject data) => data.Value;
    }
}
