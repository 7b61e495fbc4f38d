// Stands in for DevExpress.Utils.DXColor: the colour helpers the parts call on System.Drawing colours.
using System.Drawing;

namespace DevExpress.Utils
{
    public static class DXColor
    {
        public static readonly Color Empty = Color.Empty;
        public static readonly Color Transparent = Color.Transparent;

        public static bool IsEmpty(Color color) => color.IsEmpty;
    }
}
