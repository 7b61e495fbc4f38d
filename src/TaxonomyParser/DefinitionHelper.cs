/*
 * Picks how a taxonomy's definition linkbase is processed. If the taxonomy references the XBRL
 * Dimensions namespace, the dimensional processor runs; otherwise the standard processor runs.
 * Either one receives the flag that controls nullable arcs.
 */
using System.Linq;
using Common.Extensions;
using Prism.Logging;
using TaxonomyData;

namespace TaxonomyParser
{
    public static class DefinitionHelper
    {
        private static readonly ILoggerFacade Logger = new Common.Logging.NLogLogger();

        public static void ProcessDefinitionLinkBase(this Taxonomy taxonomy, bool shouldProcessNullableDefinitionArcs)
        {
            // The branch is decided once, for the whole taxonomy, by a single namespace check.
            if (ImplementsDimensionExtension(taxonomy))
            {
                Logger.Debug("Taxonomy implements XBRL Dimension 1.0 Specification for Definition Linkbase");
                var dimensionExtensionDefinitionLinkBaseProcessor = new DimensionExtensionDefinitionLinkBaseProcessor(taxonomy);
                dimensionExtensionDefinitionLinkBaseProcessor.Process(shouldProcessNullableDefinitionArcs);
            }
            else
            {
                Logger.Debug("Taxonomy implements Standard XBRL 2.1 Specification for Definition Linkbase");
                var definitionLinkBaseProcessor = new DefinitionLinkBaseProcessor(taxonomy);
                definitionLinkBaseProcessor.Process(shouldProcessNullableDefinitionArcs);
            }
        }

        private static bool ImplementsDimensionExtension(Taxonomy taxonomy)
        {
            // The URI must match a referenced namespace's Uri exactly, string for string. A
            // different case or a trailing slash fails the test, so the standard processor is
            // chosen.
            return taxonomy.ReferencedNamespaces.Select(nsRef => nsRef.Uri).Contains(@"http://xbrl.org/2005/xbrldt");
        }
    }
}
