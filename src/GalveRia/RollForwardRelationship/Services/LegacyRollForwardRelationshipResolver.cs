/*
 * Puts the two legacy link resolvers behind one interface: the single entry point hands the same
 * document to the tagged-anchor resolver and then to the untagged table-anchor resolver. The class
 * keeps no state besides the two resolvers it is given.
 */
using Data;
using Data.Services;

namespace GalveRia.RollForwardRelationship.Services
{
    /// <summary>
    /// Sets links on the whole document by running both legacy resolvers.
    /// </summary>
    internal sealed class LegacyRollForwardRelationshipResolver : ILegacyRollForwardRelationshipResolver
    {
        private readonly ILegacyTaggedAnchorRollForwardRelationshipResolver _taggedAnchorRollForwardRelationshipResolver;
        private readonly ILegacyTableUntaggedAnchorRollForwardRelationshipResolver _tableUntaggedAnchorRollForwardRelationshipResolver;

        /// <summary>
        /// Both resolvers are stored as given and first used in SetRelationships, so a null one
        /// only fails when that method runs.
        /// </summary>
        public LegacyRollForwardRelationshipResolver(
            ILegacyTaggedAnchorRollForwardRelationshipResolver taggedAnchorRollForwardRelationshipResolver,
            ILegacyTableUntaggedAnchorRollForwardRelationshipResolver tableUntaggedAnchorRollForwardRelationshipResolver
        )
        {
            _taggedAnchorRollForwardRelationshipResolver = taggedAnchorRollForwardRelationshipResolver;
            _tableUntaggedAnchorRollForwardRelationshipResolver = tableUntaggedAnchorRollForwardRelationshipResolver;
        }

        public void SetRelationships(IRatDocument document)
        {
            // Tagged anchors are handled first, then untagged table anchors.
            _taggedAnchorRollForwardRelationshipResolver.SetRelationships(document);
            // Gets the same document object the tagged pass just worked on, so it runs against
            // whatever state that pass left behind.
            _tableUntaggedAnchorRollForwardRelationshipResolver.SetRelationships(document);
        }
    }
}
