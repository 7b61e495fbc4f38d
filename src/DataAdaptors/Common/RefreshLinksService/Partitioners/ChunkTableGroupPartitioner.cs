/*
 * Builds groups of whole tables that share a filing indicator, starting a new group once the
 * current one reaches the preferred size.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Services.Contracts;

namespace DataAdaptors.Common.RefreshLinksService.Partitioners
{
    public sealed class ChunkTableGroupPartitioner<TConnection> : ChunkGroupPartitionerBase<TConnection> where TConnection : class
    {
        private readonly IFilingIndicatorFinderFactory _filingIndicatorFinderFactory;

        public ChunkTableGroupPartitioner(IFilingIndicatorFinderFactory filingIndicatorFinderFactory)
        {
            _filingIndicatorFinderFactory = filingIndicatorFinderFactory;
        }

        protected override IEnumerable<IEnumerable<ITagAnchor>> CreateGroups(
            IReadOnlyCollection<ITagAnchor> items,
            ChunkPartitionerSettings settings)
        {
            IReadOnlyDictionary<string, string> filingIndicatorByTableReferenceId =
                _filingIndicatorFinderFactory.CreateFinder().GetFilingIndicatorsByTableReferenceIds();

            foreach (IGrouping<string, IGrouping<string, ITagAnchor>> groupsByFilingIndicator in
                items
                    .GroupBy(i => i.TableReferenceId)
                    .GroupBy(t => filingIndicatorByTableReferenceId[t.Key ?? string.Empty]))
            {
                var outputGroup = new List<ITagAnchor>();
                foreach (IGrouping<string, ITagAnchor> table in groupsByFilingIndicator)
                {
                    // The size check runs before a table is added, so tables are never split and
                    // groups can exceed the size. With size 100 and tables of 60, 60 and 30 cells,
                    // the groups hold 120 and 30.
                    if (outputGroup.Count >= settings.PreferredCellGroupSize)
                    {
                        yield return outputGroup;
                        outputGroup = new List<ITagAnchor>();
                    }

                    outputGroup.AddRange(table);
                }

                // Each filing indicator yields its own last group, so groups never mix indicators.
                yield return outputGroup;
            }
        }
    }
}
