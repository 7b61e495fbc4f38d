/*
 * Builds the roll-forward relationship hierarchy for the anchor whose id is passed in. It also
 * filters a given hierarchy by a text filter and returns the result as a new list.
 */
using System.Collections.Generic;
using GalveRia.RollForwardRelationship.Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface IRollForwardRelationshipHierarchyService
    {
        IReadOnlyCollection<RollForwardRelationshipHierarchyNode> Get(string currentAnchorId);
        List<RollForwardRelationshipHierarchyNode> Filter(IReadOnlyCollection<RollForwardRelationshipHierarchyNode> hierarchy, string filter);
    }
}
