/*
 * Extends table settings with currency, entity and scale, and with a DevExpress paragraph
 * alignment for note cells that depends on the row kind.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Data
{
    public interface IQuickTableSettings : ITableSettings
    {
        XbrlUnit Currency { get; set; }
        XbrlEntity Entity { get; set; }
        IScale Scale { get; set; }
        ParagraphAlignment GetNoteColumnTextAlignment(bool isBlankOrDataRow);
    }
}
