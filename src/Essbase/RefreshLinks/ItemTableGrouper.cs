/*
 * Groups RefreshLinksTable objects into RefreshLinksTableGroup instances by filing indicator. In
 * DPM mode, a finder newly created from the factory supplies a map from table reference id to
 * filing indicator, and tables sharing an indicator form one group in first-seen order. Otherwise
 * all tables form a single group.
 */
using System.Collections.Generic;
using System.Linq;

using Essbase.RefreshLinks.Models;

using Services.Contracts;

namespace Essbase.RefreshLinks
{
    internal sealed class ItemTableGrouper : IItemTableGrouper
    {
        private readonly IFilingIndicatorFinderFactory _filingIndicatorFinderFactory;

        public ItemTableGrouper(IFilingIndicatorFinderFactory filingIndicatorFinderFactory)
        {
            _filingIndicatorFinderFactory = filingIndicatorFinderFactory;
        }

        public IReadOnlyList<RefreshLinksTableGroup> GroupByFilingIndicator(IReadOnlyCollection<RefreshLinksTable> tables, bool isDpm)
        {
            if (!isDpm)
            {
                return GroupNonDpmTables(tables);
            }
            return GroupDpmTables(tables);
        }

        private IReadOnlyList<RefreshLinksTableGroup> GroupDpmTables(IReadOnlyCollection<RefreshLinksTable> tables)
        {
            var filingIndicatorByTableReferenceId = GetFilingIndicatorsByTableReferenceIds();

            return tables
                .GroupBy(t => filingIndicatorByTableReferenceId[t.ReferenceId])
                .Select(groupTables => new RefreshLinksTableGroup(groupTables))
                .ToList();
        }

        private IReadOnlyDictionary<string, string> GetFilingIndicatorsByTableReferenceIds()
        {
            // A new finder is created for each grouping call.
            return _filingIndicatorFinderFactory.CreateFinder().GetFilingIndicatorsByTableReferenceIds();
        }

        private static RefreshLinksTableGroup[] GroupNonDpmTables(IEnumerable<RefreshLinksTable> tables)
        {
            // The single non-DPM group keeps the default IsPerfect value of false.
            return new[] { new RefreshLinksTableGroup(tables) };
        }
    }
}
