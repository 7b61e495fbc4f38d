/*
 * Passes sequence field IDs to the insert-sequence dialog, whose view model copies them into its
 * list when it opens; the constructor rejects a null collection.
 */
using System.Collections.Generic;
using Common.Interaction;
using EnsureThat;

namespace Bookmarks.Interaction
{
    internal sealed class InsertSequenceDialogInteractionParams : IInteractionParams
    {
        public InsertSequenceDialogInteractionParams(IReadOnlyCollection<string> sequenceFieldIds)
        {
            Ensure.That(sequenceFieldIds).IsNotNull();

            SequenceFieldIds = sequenceFieldIds;
        }

        public IReadOnlyCollection<string> SequenceFieldIds { get; }
    }
}
