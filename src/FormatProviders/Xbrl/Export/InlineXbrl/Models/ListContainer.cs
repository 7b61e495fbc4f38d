/*
 * Groups the paragraphs of one abstract numbering list. The paragraphs are copied into a list at
 * construction; listIndex is not checked.
 */
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class ListContainer
    {
        public ListContainer(AbstractNumberingListIndex listIndex, IEnumerable<Paragraph> paragraphs)
        {
            Ensure.That(paragraphs, nameof(paragraphs)).IsNotNull();

            ListIndex = listIndex;
            Paragraphs = paragraphs.ToList();
        }

        public AbstractNumberingListIndex ListIndex { get; }
        public IList<Paragraph> Paragraphs { get; } 

        /// <summary>
        /// Returns the first and last paragraph. Enumerable.First and Last throw
        /// InvalidOperationException when the list is empty.
        /// </summary>
        public (Paragraph, Paragraph) GetBoundaryParagraphs()
        {
            return (Paragraphs.First(), Paragraphs.Last());
        }
    }
}
