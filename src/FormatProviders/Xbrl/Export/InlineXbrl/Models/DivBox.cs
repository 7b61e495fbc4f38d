/*
 * A row box that only holds a non-null layout box.
 */
using DevExpress.XtraRichEdit.Layout;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class DivBox : IRowBox
    {
        public DivBox(Box box)
        {
            Ensure.That(box, nameof(box)).IsNotNull();

            Box = box;
        }

        public Box Box { get; }
    }
}
