namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    /// <summary>
    /// A piece of a layout row as the export writes it: a span of text or a block element.
    /// </summary>
    internal interface IRowBox
    {
    }
}
