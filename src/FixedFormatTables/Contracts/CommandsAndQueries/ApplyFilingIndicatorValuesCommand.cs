/*
 * Command passing a document id to its base and holding two read-only collections of
 * filing-indicator ids, positive and negative.
 */
using System;
using System.Collections.Generic;
using Common;

namespace FixedFormatTables.Contracts.CommandsAndQueries
{
    public sealed class ApplyFilingIndicatorValuesCommand : DocumentCommandBase
    {
        public ApplyFilingIndicatorValuesCommand(Guid documentId, IReadOnlyCollection<Guid> positiveFilingIndicatorsIds, IReadOnlyCollection<Guid> negativeFilingIndicatorsIds) : base(documentId)
        {
            // Stored as passed: no null check, and nothing stops an id appearing in both.
            PositiveFilingIndicatorsIds = positiveFilingIndicatorsIds;
            NegativeFilingIndicatorsIds = negativeFilingIndicatorsIds;
        }

        public IReadOnlyCollection<Guid> PositiveFilingIndicatorsIds { get; }
        public IReadOnlyCollection<Guid> NegativeFilingIndicatorsIds { get; }
    }
}
