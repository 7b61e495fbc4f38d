/*
 * Validates tag anchors and returns two lists: the messages to show, and the future-model anchors
 * still to be processed.
 */
using System.Collections.Generic;
using Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface IRollForwardValidationService
    {
        (IReadOnlyList<MessageItem> messageItems, IReadOnlyList<ITagAnchor> futureModelAnchorsToProcess)
            Validate(IReadOnlyCollection<ITagAnchor> tagAnchors);
    }
}
