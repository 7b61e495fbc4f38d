/*
 * Sets roll-forward relationships for untagged anchors in legacy tables across one whole document.
 */
using Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface ILegacyTableUntaggedAnchorRollForwardRelationshipResolver
    {
        void SetRelationships(IRatDocument document);
    }
}
