/*
 * Settable dialog parameters holding the selected text, the hyperlink address and target frame,
 * and whether the address is external or a place in the document.
 */
using Common.Interaction;

namespace Bookmarks.Contracts.Interaction
{
    public class InsertHyperlinkDialogInteractionParams : IInteractionParams
    {
        public string SelectedText { get; set; }
        public string Address { get; set; }
        public string TargetFrame { get; set; }
        public HyperlinkAddressType AddressType { get; set; }
    }
}
