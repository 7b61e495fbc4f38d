/*
 * Small helpers over a paragraph's InlineCollection: reverse iteration, replacement in place, a
 * membership test and adding several inlines at once.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace Common.TelerikExtensions
{
    public static class InlineCollectionExtensions
    {
        /// <summary>
        /// Copies the inlines into a list when enumeration starts and yields from that copy. The
        /// collection can therefore change while the caller walks it backwards.
        /// </summary>
        public static IEnumerable<Inline> GetReversedInlines(this InlineCollection inlineCollection)
        {
            var inlines = inlineCollection.Select(i => i).ToList();

            for (var i = inlines.Count - 1; i >= 0; i--)
            {
                yield return inlines[i];
            }
        }

        /// <summary>
        /// The new inline is inserted before the old one is removed, so it takes the old inline's
        /// position.
        /// </summary>
        public static void Replace(this InlineCollection inlineCollection, Inline oldInline, Inline newInline)
        {
            inlineCollection.AddBefore(oldInline, newInline);
            inlineCollection.Remove(oldInline);
        }

        public static bool Contains(this InlineCollection inlineCollection, Inline inline)
        {
            return inlineCollection.Any(i => i == inline);
        }

        public static void AddRange(this InlineCollection inlineCollection, params Inline[] inlines)
        {
            inlineCollection.AddRange(inlines);
        }
    }
}
