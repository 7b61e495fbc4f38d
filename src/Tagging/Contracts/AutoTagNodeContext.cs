/*
 * Carries one automatic-tagging target: the taxonomy node, the document range it covers, and
 * whether the tagged value's sign is reversed.
 */
using DevExpress.XtraRichEdit.API.Native;
using TaxonomyData;

namespace Tagging.Contracts
{
    public sealed class AutoTagNodeContext
    {
        public TaxonomyNode TaxonomyNode { get; set; }

        public DocumentRange Range { get; set; }

        public bool ShouldReverseSign { get; set; }
    }
}
