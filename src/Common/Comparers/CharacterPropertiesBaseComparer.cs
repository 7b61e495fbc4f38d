/*
 * Decides whether two character-formatting objects carry the same settings, and gives matching
 * objects the same hash so they can act as keys in hash-based collections. Equals and GetHashCode
 * cover the same twenty-two properties, so a property added to one must be added to the other.
 * Size, kerning and position values go through ComparisonHelper.AreEquivalent, while the others
 * use ==. Callers reach the one shared comparer through Instance.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class CharacterPropertiesBaseComparer : IEqualityComparer<CharacterPropertiesBase>
    {
        /// <summary>
        /// The private constructor means outside code can only reach the comparer through Instance.
        /// </summary>
        private CharacterPropertiesBaseComparer() { }

        public bool Equals(CharacterPropertiesBase x, CharacterPropertiesBase y)
        {
            // This catches both the same object and two null arguments, so a single null argument
            // falls through and yields false.
            if (ReferenceEquals(x, y))
                return true;

            // Every property must match for a true result, and two null values of the same
            // property count as equal.
            return x is not null && y is not null &&
                   x.AllCaps == y.AllCaps && x.BackColor == y.BackColor &&
                   x.Bold == y.Bold &&
                   x.FontName == y.FontName &&
                   ComparisonHelper.AreEquivalent(x.FontSize, y.FontSize) && x.ForeColor == y.ForeColor &&
                   x.Hidden == y.Hidden &&
                   x.HighlightColor == y.HighlightColor &&
                   x.Italic == y.Italic &&
                   ComparisonHelper.AreEquivalent(x.KerningThreshold, y.KerningThreshold) &&
                   x.Language == y.Language &&
                   x.NoProof == y.NoProof &&
                   ComparisonHelper.AreEquivalent(x.Position, y.Position) &&
                   x.Scale == y.Scale &&
                   x.SmallCaps == y.SmallCaps &&
                   x.SnapToGrid == y.SnapToGrid &&
                   x.Spacing == y.Spacing &&
                   x.Strikeout == y.Strikeout &&
                   x.Subscript == y.Subscript &&
                   x.Superscript == y.Superscript &&
                   x.Underline == y.Underline && x.UnderlineColor == y.UnderlineColor;
        }

        /// <summary>
        /// Each property hash is folded in as hash * 23 ^ next, and a null property adds 0. With
        /// just two values hashing 1 and 2, the result is (1 * 23) ^ 2 = 21. Multiplication binds
        /// tighter than ^, and under C#'s default unchecked arithmetic the product wraps instead of
        /// throwing. obj must not be null.
        /// </summary>
        public int GetHashCode(CharacterPropertiesBase obj) =>
            (((((((((((((((((((((obj.AllCaps?.GetHashCode() ?? 0) * 23 ^
                                       (obj.BackColor?.GetHashCode() ?? 0)) * 23 ^
                                      (obj.Bold?.GetHashCode() ?? 0)) * 23 ^ (obj.FontName?.GetHashCode() ?? 0)) *
                                   23 ^
                                  (obj.FontSize?.GetHashCode() ?? 0)) * 23 ^ (obj.ForeColor?.GetHashCode() ?? 0)) *
                               23 ^ (obj.Hidden?.GetHashCode() ?? 0)) * 23 ^
                              (obj.HighlightColor?.GetHashCode() ?? 0)) *
                              23 ^ (obj.Italic?.GetHashCode() ?? 0)) * 23 ^
                             (obj.KerningThreshold?.GetHashCode() ?? 0)) *
                             23 ^ (obj.Language?.GetHashCode() ?? 0)) *
                            23 ^ (obj.NoProof?.GetHashCode() ?? 0)) * 23 ^
                           (obj.Position?.GetHashCode() ?? 0)) * 23 ^
                          (obj.Scale?.GetHashCode() ?? 0)) * 23 ^ (obj.SmallCaps?.GetHashCode() ?? 0)) * 23 ^
                        (obj.SnapToGrid?.GetHashCode() ?? 0)) * 23 ^
                       (obj.Spacing?.GetHashCode() ?? 0)) * 23 ^ (obj.Strikeout?.GetHashCode() ?? 0)) * 23 ^
                    (obj.Subscript?.GetHashCode() ?? 0)) * 23 ^
                   (obj.Superscript?.GetHashCode() ?? 0)) * 23 ^
                  (obj.Underline?.GetHashCode() ?? 0)) * 23 ^ (obj.UnderlineColor?.GetHashCode() ?? 0);

        /// <summary>
        /// ParagraphStyleComparer and TableConditionalStyleComparer both pass whole styles through
        /// this shared instance.
        /// </summary>
        public static CharacterPropertiesBaseComparer Instance = new CharacterPropertiesBaseComparer();
    }
}
