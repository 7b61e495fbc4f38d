/*
 * Names field codes and the sequence identifier for note numbers, plus the set of field codes that
 * point at bookmarks.
 */
using System;
using System.Collections.Generic;
using MoreLinq;

namespace Common.Constants
{
    public static class FieldCodes
    {
        public const string NoteNumberSequenceId = "NoteNumber";

        public const string PageReference = "PAGEREF";

        public const string Reference = "REF";

        public const string Sequence = "SEQ";

        /// <summary>
        /// Built with MoreLinq's ToHashSet and OrdinalIgnoreCase, so "pageref" and "Ref" both
        /// match.
        /// </summary>
        public static ISet<string> FieldsReferencingBookmarks = new[] { PageReference, Reference }.ToHashSet(StringComparer.OrdinalIgnoreCase);
    }
}
