/*
 * Holds the values given to the hyperlink dialog when it opens: selected text, address and its
 * kind, and target frame.
 */
using Bookmarks.Enums;
using Common.Interaction;

namespace Bookmarks.Interaction
{
    internal sealed class InsertHyperlinkDialogInteractionParams : IInteractionParams
    {
        public string SelectedText { get; set; }

        public string Address { get; set; }

        public HyperlinkAddressType AddressType { get; set; }

        public string TargetFrame { get; set; }
    }
}
