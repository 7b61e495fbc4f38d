/*
 * Contract for setting and clearing roll-forward relationships over a list of tag anchors, with
 * each call reporting through a RollForwardRelationshipProgress. It also supplies the period
 * baskets.
 */
using System.Collections.Generic;
using Data;
using GalveRia.RollForwardRelationship.Data;

namespace GalveRia.RollForwardRelationship.Services
{
    public interface IRollForwardRelationshipResolver
    {
        PeriodBaskets GetPeriodBaskets();
        void SetRelationships(IReadOnlyList<ITagAnchor> tagAnchors, RollForwardRelationshipProgress progress);
        void ClearRelationships(
            IReadOnlyList<ITagAnchor> tagAnchors,
            RollForwardRelationshipProgress progress);
    }
}
