/*
 * Compares paragraph styles by name, primary flag, the names of their linked, parent and next
 * styles, and all of their character and paragraph formatting. The formatting part is handed to
 * the two shared property comparers. Related styles are matched only by name, so neither method
 * walks into those styles' own formatting.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class ParagraphStyleComparer : IEqualityComparer<ParagraphStyle>
    {
        private ParagraphStyleComparer()
        {
        }

        public bool Equals(ParagraphStyle x, ParagraphStyle y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // The style is passed to both property comparers as its character and paragraph base,
            // and both must agree for the styles to match.
            return x is not null && y is not null &&
                   x.Name == y.Name && x.Primary == y.Primary &&
                   x.LinkedStyle?.Name == y.LinkedStyle?.Name &&
                   x.Parent?.Name == y.Parent?.Name &&
                   x.NextStyle?.Name == y.NextStyle?.Name &&
                   CharacterPropertiesBaseComparer.Instance.Equals(x, y) &&
                   ParagraphPropertiesBaseComparer.Instance.Equals(x, y);
        }

        /// <summary>
        /// Only the related style reference is null-checked, so a related style that is present is
        /// expected to have a non-null Name. The two property hashes are mixed in last, in the same
        /// order Equals consults them.
        /// </summary>
        public int GetHashCode(ParagraphStyle obj) =>
            ((((((obj.Name?.GetHashCode() ?? 0) * 23 ^ obj.Primary.GetHashCode()) * 23 ^
                   (obj.LinkedStyle?.Name.GetHashCode() ?? 0)) * 23 ^
                  (obj.Parent?.Name.GetHashCode() ?? 0)) *
                 23 ^ (obj.NextStyle?.Name.GetHashCode() ?? 0)) * 23 ^
                CharacterPropertiesBaseComparer.Instance.GetHashCode(obj)) *
               23 ^ ParagraphPropertiesBaseComparer.Instance.GetHashCode(obj);

        public static ParagraphStyleComparer Instance = new();
    }
}
