/*
 * Rolls forward a read-only list of numeric tag anchors in a single call.
 */
using System.Collections.Generic;
using Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface INumericAnchorRollForwardService
    {
        void RollForward(IReadOnlyList<ITagAnchor> tagAnchors);
    }
}
