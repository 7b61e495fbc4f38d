/*
 * Decides whether two character styles are equal by name, primary flag, the names of their linked
 * and parent styles, and the character properties checked by CharacterPropertiesBaseComparer. The
 * same fields feed the hash, each folded in by multiplying the running value by 23 and XORing the
 * next.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;


namespace Common.Comparers
{
    public sealed class CharacterStyleComparer : IEqualityComparer<CharacterStyle>
    {
        public static CharacterStyleComparer Instance = new CharacterStyleComparer();

        private CharacterStyleComparer()
        {
        }

        public bool Equals(CharacterStyle x, CharacterStyle y)
        {
            // Linked and parent styles are matched by name only, not compared in depth.
            if (!ReferenceEquals(x, y))
            {
                return (x != null) && (y != null) &&
                       (x.Name == y.Name)
                       && (x.Primary == y.Primary)
                       && (x.LinkedStyle?.Name == y.LinkedStyle?.Name)
                       && (x.Parent?.Name == y.Parent?.Name)
                       && CharacterPropertiesBaseComparer.Instance.Equals(x, y);
            }

            return true;
        }

        public int GetHashCode(CharacterStyle obj)
        {
            return ((((obj.Name?.GetHashCode() ?? 0) * 23
                      ^ obj.Primary.GetHashCode()) * 23
                     ^ (obj.LinkedStyle?.Name.GetHashCode() ?? 0)) * 23
                    ^ (obj.Parent?.Name.GetHashCode() ?? 0)) * 23
                   ^ CharacterPropertiesBaseComparer.Instance.GetHashCode(obj);
        }
    }
}
