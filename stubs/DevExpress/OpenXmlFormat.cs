// Stands in for DevExpress RichEdit's Word (.docx) importer and exporter: the stand-in's document is
// a text buffer (paragraphs end in '\r', a line break inside one is '\v') with bookmarks over it, so a
// .docx is read as the text of its paragraphs, tables' cells included, in document order, line breaks
// (w:br, w:cr) as '\v', its bookmarks and its styles' names and parents; and written as one Word
// paragraph a buffer paragraph, '\v' as w:br, with the bookmarks and the styles' names and parents.
// DocumentFormat.OpenXml does the file work.
extern alias OpenXml;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Packaging = OpenXml::DocumentFormat.OpenXml.Packaging;
using W = OpenXml::DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.XtraRichEdit.API.Native.Implementation
{
    internal static class OpenXmlFormat
    {
        /// <summary>
        /// The text of the .docx in the stream; each bookmark is handed on with its start and end in
        /// that text, each style with its kind ("paragraph", "character", "table"), name and parent's name.
        /// </summary>
        public static string Read(Stream stream, Action<string, int, int> addBookmark, Action<string, string, string> addStyle)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                copy.Position = 0;
                using (var word = Packaging.WordprocessingDocument.Open(copy, false))
                {
                    var styles = word.MainDocumentPart.StyleDefinitionsPart?.Styles?.Elements<W.Style>().ToList() ?? new List<W.Style>();
                    var namesById = styles.Where(s => s.StyleId != null).GroupBy(s => s.StyleId.Value).ToDictionary(g => g.Key, g => g.First().StyleName?.Val?.Value);
                    foreach (var style in styles.Where(s => s.Type != null && s.StyleName?.Val != null))
                    {
                        var parent = style.BasedOn?.Val?.Value;
                        addStyle(style.Type.InnerText, style.StyleName.Val.Value, parent != null && namesById.TryGetValue(parent, out var name) ? name : null);
                    }

                    var text = new StringBuilder();
                    var starts = new Dictionary<string, (string Name, int Position)>();
                    var firstParagraph = true;
                    foreach (var element in word.MainDocumentPart.Document.Body.Descendants())
                    {
                        switch (element)
                        {
                            case W.Paragraph _:
                                if (!firstParagraph)
                                    text.Append('\r');
                                firstParagraph = false;
                                break;
                            case W.Text run:
                                text.Append(run.Text);
                                break;
                            case W.TabChar _:
                                text.Append('\t');
                                break;
                            case W.Break _:
                            case W.CarriageReturn _:
                                text.Append('\v');
                                break;
                            case W.BookmarkStart start:
                                starts[start.Id] = (start.Name, text.Length);
                                break;
                            case W.BookmarkEnd end when end.Id != null && starts.TryGetValue(end.Id, out var start):
                                addBookmark(start.Name, start.Position, text.Length);
                                break;
                        }
                    }

                    return text.ToString();
                }
            }
        }

        /// <summary>
        /// Writes the text as a .docx, one paragraph a '\r'-ended line, each '\v' in it a w:br, with the
        /// bookmarks at their places and the styles (kind, name, parent's name), each after its parent as
        /// the reader takes them.
        /// </summary>
        public static void Write(Stream stream, string text, IReadOnlyList<(string Name, int Start, int End)> bookmarks,
            IReadOnlyList<(string Kind, string Name, string Parent)> styles)
        {
            var edges = bookmarks
                .SelectMany((b, id) => new[] { (Position: b.Start, IsEnd: false, Id: id, b.Name), (Position: b.End, IsEnd: true, Id: id, b.Name) })
                .OrderBy(e => e.Position).ThenBy(e => e.IsEnd)
                .ToList();
            var body = new W.Body();
            var start = 0;
            foreach (var line in text.Split('\r'))
            {
                var end = start + line.Length;
                var paragraph = new W.Paragraph();
                var at = start;
                foreach (var edge in edges.Where(e => e.Position >= start && e.Position <= end))
                {
                    AppendRun(paragraph, text, at, edge.Position);
                    at = edge.Position;
                    paragraph.AppendChild(edge.IsEnd
                        ? (OpenXml::DocumentFormat.OpenXml.OpenXmlElement)new W.BookmarkEnd { Id = edge.Id.ToString() }
                        : new W.BookmarkStart { Id = edge.Id.ToString(), Name = edge.Name });
                }

                AppendRun(paragraph, text, at, end);
                body.AppendChild(paragraph);
                start = end + 1;
            }

            using (var copy = new MemoryStream())
            {
                using (var word = Packaging.WordprocessingDocument.Create(copy, OpenXml::DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    var main = word.AddMainDocumentPart();
                    main.Document = new W.Document(body);
                    main.AddNewPart<Packaging.StyleDefinitionsPart>().Styles = WriteStyles(styles);
                }

                copy.WriteTo(stream);
            }
        }

        private static W.Styles WriteStyles(IReadOnlyList<(string Kind, string Name, string Parent)> styles)
        {
            var kinds = new Dictionary<string, W.StyleValues> { ["paragraph"] = W.StyleValues.Paragraph, ["character"] = W.StyleValues.Character, ["table"] = W.StyleValues.Table };
            var written = new W.Styles();
            var ids = new Dictionary<(string Kind, string Name), string>();
            void Add((string Kind, string Name, string Parent) style)
            {
                if (ids.ContainsKey((style.Kind, style.Name)))
                    return;
                var parent = styles.FirstOrDefault(s => s.Kind == style.Kind && s.Name == style.Parent);
                if (parent.Name != null)
                    Add(parent);
                var id = ids[(style.Kind, style.Name)] = "S" + ids.Count;
                var element = new W.Style(new W.StyleName { Val = style.Name }) { Type = kinds[style.Kind], StyleId = id };
                if (parent.Name != null)
                    element.AppendChild(new W.BasedOn { Val = ids[(parent.Kind, parent.Name)] });
                written.AppendChild(element);
            }

            foreach (var style in styles)
                Add(style);
            return written;
        }

        private static void AppendRun(W.Paragraph paragraph, string text, int from, int to)
        {
            if (to <= from)
                return;

            // A line break ('\v') inside the run is a w:br between its texts.
            var run = paragraph.AppendChild(new W.Run());
            string[] lines = text.Substring(from, to - from).Split('\v');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.AppendChild(new W.Break());
                run.AppendChild(new W.Text(lines[i]) { Space = OpenXml::DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
            }
        }
    }
}
