/*
 * Holds one non-empty piece of text with the run style used to render it, as one entry of a row's
 * boxes.
 */
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class SpanBox : IRowBox
    {
        public SpanBox(string text, TextRunStyleContainer styleContainer)
        {
            Ensure.That(text, nameof(text)).IsNotNullOrEmpty();
            Ensure.That(styleContainer, nameof(styleContainer)).IsNotNull();

            Text = text;
            StyleContainer = styleContainer;
        }

        public string Text { get; }

        public TextRunStyleContainer StyleContainer { get; }
    }
}
