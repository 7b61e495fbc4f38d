/*
 * Decides whether two paragraph-formatting objects share alignment, indents, spacing and text-flow
 * settings, and gives matching objects the same hash. The three indents, both line-spacing values
 * and the before and after spacing are tested with ComparisonHelper.AreEquivalent, while the flags
 * and enum-like values use ==. Equals and GetHashCode visit the same twenty properties, so a
 * property added to one must be added to the other. The style comparers reuse Instance for the
 * paragraph layer of a style.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;

namespace Common.Comparers
{
    public sealed class ParagraphPropertiesBaseComparer
        : IEqualityComparer<ParagraphPropertiesBase>
    {
        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the comparer from
        /// outside.
        /// </summary>
        private ParagraphPropertiesBaseComparer()
        {
        }

        public bool Equals(ParagraphPropertiesBase x, ParagraphPropertiesBase y)
        {
            // This catches both the same object and two null arguments, so a single null argument
            // falls through and yields false.
            if (ReferenceEquals(x, y))
                return true;

            // The result is true only when every property matches, and two nulls for the same
            // property count as a match. Because && short-circuits, the first mismatch stops the
            // remaining checks.
            return x is not null && y is not null &&
                   x.Alignment == y.Alignment && x.BackColor == y.BackColor &&
                   x.ContextualSpacing == y.ContextualSpacing && ComparisonHelper.AreEquivalent(x.FirstLineIndent, y.FirstLineIndent) &&
                   x.FirstLineIndentType == y.FirstLineIndentType &&
                   x.KeepLinesTogether == y.KeepLinesTogether &&
                   x.KeepWithNext == y.KeepWithNext && ComparisonHelper.AreEquivalent(x.LeftIndent, y.LeftIndent) &&
                   ComparisonHelper.AreEquivalent(x.LineSpacing, y.LineSpacing) &&
                   ComparisonHelper.AreEquivalent(x.LineSpacingMultiplier, y.LineSpacingMultiplier) &&
                   x.LineSpacingType == y.LineSpacingType &&
                   x.OutlineLevel == y.OutlineLevel &&
                   x.PageBreakBefore == y.PageBreakBefore && ComparisonHelper.AreEquivalent(x.RightIndent, y.RightIndent) &&
                   x.RightToLeft == y.RightToLeft &&
                   ComparisonHelper.AreEquivalent(x.SpacingAfter, y.SpacingAfter) && ComparisonHelper.AreEquivalent(x.SpacingBefore, y.SpacingBefore) &&
                   x.SuppressHyphenation == y.SuppressHyphenation &&
                   x.SuppressLineNumbers == y.SuppressLineNumbers &&
                   x.WidowOrphanControl == y.WidowOrphanControl;
        }

        /// <summary>
        /// Each property hash is folded in as hash * 23 ^ next, and a null property adds 0. For
        /// example, alignment hashing 3 and back color hashing 5 give (3 * 23) ^ 5 = 69 ^ 5 = 64
        /// before the next step. Properties that Equals judges with ComparisonHelper are hashed
        /// from their raw values here. obj must not be null.
        /// </summary>
        public int GetHashCode(ParagraphPropertiesBase obj) =>
            (((((((((((((((((((obj.Alignment?.GetHashCode() ?? 0) * 23 ^
                                     (obj.BackColor?.GetHashCode() ?? 0)) * 23 ^
                                    (obj.ContextualSpacing?.GetHashCode() ?? 0)) * 23 ^
                                   (obj.FirstLineIndent?.GetHashCode() ?? 0)) * 23 ^
                                  (obj.FirstLineIndentType?.GetHashCode() ?? 0)) *
                              23 ^ (obj.KeepLinesTogether?.GetHashCode() ?? 0)) * 23 ^
                             (obj.KeepWithNext?.GetHashCode() ?? 0)) *
                             23 ^ (obj.LeftIndent?.GetHashCode() ?? 0)) * 23 ^
                            (obj.LineSpacing?.GetHashCode() ?? 0)) * 23 ^
                           (obj.LineSpacingMultiplier?.GetHashCode() ?? 0)) *
                           23 ^ (obj.LineSpacingType?.GetHashCode() ?? 0)) * 23 ^
                          (obj.OutlineLevel?.GetHashCode() ?? 0)) * 23 ^
                         (obj.PageBreakBefore?.GetHashCode() ?? 0)) * 23 ^
                        (obj.RightIndent?.GetHashCode() ?? 0)) * 23 ^
                       (obj.RightToLeft?.GetHashCode() ?? 0)) * 23 ^
                      (obj.SpacingAfter?.GetHashCode() ?? 0)) * 23 ^
                     (obj.SpacingBefore?.GetHashCode() ?? 0)) * 23 ^
                    (obj.SuppressHyphenation?.GetHashCode() ?? 0)) * 23 ^
                   (obj.SuppressLineNumbers?.GetHashCode() ?? 0)) * 23 ^
                  (obj.WidowOrphanControl?.GetHashCode() ?? 0);


        public static ParagraphPropertiesBaseComparer Instance = new ParagraphPropertiesBaseComparer();
    }
}
