/*
 * Immutable data passed from the dialog to the apply command: the document id and the ids marked
 * positive and negative. Nothing is checked, so null collections are stored as given.
 */
using System;
using System.Collections.Generic;

namespace FixedFormatTables.ViewModels.Commands
{
    internal sealed class ApplyFilingIndicatorValuesCommandPayload
    {
        public ApplyFilingIndicatorValuesCommandPayload(Guid documentId, IReadOnlyCollection<Guid> positiveFilingIndicatorsIds, IReadOnlyCollection<Guid> negativeFilingIndicatorsIds)
        {
            DocumentId = documentId;
            PositiveFilingIndicatorsIds = positiveFilingIndicatorsIds;
            NegativeFilingIndicatorsIds = negativeFilingIndicatorsIds;
        }

        public Guid DocumentId { get; }

        public IReadOnlyCollection<Guid> NegativeFilingIndicatorsIds { get; }

        public IReadOnlyCollection<Guid> PositiveFilingIndicatorsIds { get; }
    }
}
