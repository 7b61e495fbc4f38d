/*
 * Builds a single shared set of editor background brushes from the Telerik Office2016 palette
 * colors, with two of them made a quarter opaque. Initialize must run before Current is read,
 * because Current throws until Initialize has created the instance.
 */
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Presentation.Common
{
    public sealed class EditorPalette
    {
        private static bool _wasInitialized;

        private static EditorPalette _current;

        public static EditorPalette Current
        {
            get
            {
                if (_current == null)
                {
                    throw new System.ArgumentNullException("EditorPalette called before initialization");
                }

                return _current;
            }
        }

        public static void Initialize()
        {
            // Repeat calls return at once, so the brushes are built only on the first call and
            // later palette color changes are not picked up.
            if (_wasInitialized)
            {
                return;
            }

            // Color is a struct, so setting ScA changes only this local copy and leaves the
            // palette itself untouched. A value of 0.25 makes the tint 25% opaque.
            var taggedSegmentBackgroundColor = Office2016Palette.Palette.AccentMouseOverColor;
            taggedSegmentBackgroundColor.ScA = 0.25f;
            var taggedFolderSegmentBackgroundColor = Office2016Palette.Palette.AccentFocusedColor;
            taggedFolderSegmentBackgroundColor.ScA = 0.25f;
            _current = new EditorPalette(Office2016Palette.Palette.AlternativeColor, taggedSegmentBackgroundColor, taggedFolderSegmentBackgroundColor);
            _wasInitialized = true;
        }

        /// <summary>
        /// The constructor is private, so Initialize is the only source of instances. Each color is
        /// wrapped in its own SolidColorBrush.
        /// </summary>
        private EditorPalette(Color segmentBackgroundColor, Color taggedSegmentBackgroundColor, Color taggedFolderSegmentBackgroundColor)
        {
            SegmentBackgroundBrush = new SolidColorBrush(segmentBackgroundColor);
            TaggedSegmentBackgroundBrush = new SolidColorBrush(taggedSegmentBackgroundColor);
            TaggedFolderSegmentBackgroundBrush = new SolidColorBrush(taggedFolderSegmentBackgroundColor);
        }

        public Brush SegmentBackgroundBrush { get; }

        public Brush TaggedSegmentBackgroundBrush { get; }

        public Brush TaggedFolderSegmentBackgroundBrush { get; }
    }
}
