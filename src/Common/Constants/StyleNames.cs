/*
 * Names the paragraph and table styles that are looked up by name, and the set of heading levels
 * four to nine that are to be hidden.
 */
using System.Collections.Generic;

namespace Common.Constants
{
    public static class StyleNames
    {
        public const string DefaultTable = "Table";

        public const string DefaultTableIndented = "Table (i)";

        public const string DefaultParagraph = "Normal";

        public const string NormalIndented = "Normal (i)";

        /// <summary>
        /// Spacing differs between these names: "Normal (i)" has a space before the parenthesis,
        /// "Heading 1(i)" has none. Lookups need the exact text.
        /// </summary>
        public const string NoSpacingIndented = "No Space(i)";

        public const string Heading1Indented = "Heading 1(i)";

        public const string Heading2Indented = "Heading 2(i)";

        public const string Heading3Indented = "Heading 3(i)";

        public const string NoteHeading = "Note";

        public const string NoteSubHeading = "Note Sub";

        public const string PageHeader = "Page Header";

        public const string PageFooter = "Page Footer";

        public const string Heading4 = "Heading 4";

        public const string Heading5 = "Heading 5";

        public const string Heading6 = "Heading 6";

        public const string Heading7 = "Heading 7";

        public const string Heading8 = "Heading 8";

        public const string Heading9 = "Heading 9";

        /// <summary>
        /// Uses the default case-sensitive comparer, so "heading 4" does not match. Headings 1 to 3
        /// are not in the set.
        /// </summary>
        public static readonly ISet<string> HeadingStylesToHide = new HashSet<string>(new[] { Heading4, Heading5, Heading6, Heading7, Heading8, Heading9 });
    }
}
