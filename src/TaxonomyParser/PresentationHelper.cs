/*
 * Extension entry point that builds a PresentationLinkBaseProcessor over the taxonomy and runs its
 * Process.
 */
using TaxonomyData;

namespace TaxonomyParser
{
    public static class PresentationHelper
    {
        public static void ProcessPresentationLinkBase(this Taxonomy taxonomy)
        {
            var presentationLinkBaseProcessor = new PresentationLinkBaseProcessor(taxonomy);
            presentationLinkBaseProcessor.Process();
        }
    }
}
