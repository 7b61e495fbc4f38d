/*
 * A plain holder of four settable colours plus a font colour, with no behaviour of its own.
 */
using System.Windows.Media;

namespace Data
{
    public class TagVisualStyle
    {
        public Color Color1 { get; set; }

        public Color Color2 { get; set; }

        public Color Color3 { get; set; }

        public Color Color4 { get; set; }

        public Color FontColor { get; set; }
    }
}
