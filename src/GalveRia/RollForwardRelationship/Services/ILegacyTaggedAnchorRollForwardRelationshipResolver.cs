/*
 * Sets roll-forward relationships for legacy tagged anchors across one whole document.
 */
using Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface ILegacyTaggedAnchorRollForwardRelationshipResolver
    {
        void SetRelationships(IRatDocument document);
    }
}
