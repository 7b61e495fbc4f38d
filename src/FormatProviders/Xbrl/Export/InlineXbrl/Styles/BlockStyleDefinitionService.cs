/*
 * Builds inline CSS declarations that place a rectangle inside its parent, converting model-unit
 * geometry to pixels through the shared exporting context. GetBlockStyleDefinition hands
 * AppendBlockProperties to StyleHelper. That method appends position, z-index, the left and top
 * offsets relative to the parent, and then width and height. Width and height come from one of
 * three overloads that differ in where corrections apply: in model units before conversion, or in
 * pixels after it. The parent-aware private overload also snaps a width that is just short of the
 * parent's to the parent width.
 */
using System.Drawing;
using System.Globalization;
using System.Text;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class BlockStyleDefinitionService : IBlockStyleDefinitionService
    {
        /// <summary>
        /// Supplies the model-unit to pixel conversions; every length written by this class goes
        /// through it.
        /// </summary>
        private readonly InlineXbrlExportingContext _context;

        public BlockStyleDefinitionService(InlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _context = context;
        }

        /// <summary>
        /// Returns the complete style string for a block; width and height corrections are left at
        /// zero, so the box is sized from rect alone.
        /// </summary>
        public string GetBlockStyleDefinition(Rectangle rect,
                                              Rectangle parentRect,
                                              string position,
                                              int zIndex)
        {
            return StyleHelper.GetStyleDefinition(sd => AppendBlockProperties(sd,
                                                                                rect,
                                                                                parentRect,
                                                                                position: position,
                                                                                zIndex: zIndex));
        }

        /// <summary>
        /// All RAT dimesions have to be converted to and set in model units.
        /// </summary>
        public void AppendBlockProperties(StringBuilder styleDefinition,
                                          Rectangle rect,
                                          Rectangle parentRect,
                                          float widthCorrectionInPx = 0.0f,
                                          float heightCorrectionInPx = 0.0f,
                                          string position = "absolute",
                                          int zIndex = Constants.ZIndex.Default)
        {
            StyleHelper.AppendProperty(styleDefinition, "position", position);
            StyleHelper.AppendProperty(styleDefinition, "z-index", zIndex.ToString(CultureInfo.InvariantCulture));
            // Offsets are differences of model-unit coordinates converted afterwards, so rect at
            // Left 300 inside a parent at Left 100 yields left from 200 model units; both
            // rectangles must therefore share one coordinate space.
            StyleHelper.AppendProperty(styleDefinition, "left", _context.ConvertModelUnitsToPixels(rect.Left - parentRect.Left));
            StyleHelper.AppendProperty(styleDefinition, "top", _context.ConvertModelUnitsToPixels(rect.Top - parentRect.Top));

            // Resolves to the private parent-aware overload because parentRect is passed, so the
            // near-full-width snapping applies here.
            AppendWidthAndHeightProperties(styleDefinition,
                                           rect,
                                           parentRect,
                                           widthCorrectionInPx,
                                           heightCorrectionInPx);
        }

        /// <summary>
        /// The corrections here are integers in model units: widthCorrection is added to the width
        /// before conversion, while heightCorrection is converted to pixels on its own and then
        /// added to the pixel height.
        /// </summary>
        public void AppendWidthAndHeightProperties(StringBuilder styleDefinition,
                                                   Rectangle rectangle,
                                                   int widthCorrection,
                                                   int heightCorrection)
        {
            StyleHelper.AppendProperty(styleDefinition, "width", _context.ConvertModelUnitsToPixels(rectangle.Width + widthCorrection));
            AppendHeightProperty(styleDefinition, rectangle, _context.ModelUnitsToPixelsF(heightCorrection));
        }

        /// <summary>
        /// Corrections here are already in pixels and are added after the rectangle's sizes are
        /// converted; with the default zeros the box keeps exactly its own converted size.
        /// </summary>
        public void AppendWidthAndHeightProperties(StringBuilder styleDefinition,
                                                   Rectangle rectangle,
                                                   float widthCorrectionInPx = 0.0f,
                                                   float heightCorrectionInPx = 0.0f)
        {
            StyleHelper.AppendProperty(styleDefinition, "width", (_context.ModelUnitsToPixelsF(rectangle.Width) + widthCorrectionInPx).ToPixels());
            StyleHelper.AppendProperty(styleDefinition, "height", (_context.ModelUnitsToPixelsF(rectangle.Height) + heightCorrectionInPx).ToPixels());
        }

        private void AppendWidthAndHeightProperties(StringBuilder styleDefinition,
                                                    Rectangle rect,
                                                    Rectangle parentRect,
                                                    float widthCorrectionInPx,
                                                    float heightCorrectionInPx)
        {
            var modelParentWidthF = _context.ModelUnitsToPixelsF(parentRect.Width);
            var modelWidthF = _context.ModelUnitsToPixelsF(rect.Width) + widthCorrectionInPx;
            var widthReminder = modelParentWidthF - modelWidthF;
            // When the child falls short of the parent by less than one pixel, the parent width is
            // written instead; for a 100.0 px parent and a 99.6 px child the remainder 0.4 gives
            // width 100.0 px, while a remainder of 0, 1.5 or below zero keeps the child's own
            // width.
            var fixFloatWidth = widthReminder > 0.0f && widthReminder < 1.0f;

            StyleHelper.AppendProperty(styleDefinition,
                                       "width",
                                       fixFloatWidth
                                           ? modelParentWidthF.ToPixels()
                                           : modelWidthF.ToPixels());

            AppendHeightProperty(styleDefinition, rect, heightCorrectionInPx);
        }

        /// <summary>
        /// Height gets no parent snapping: it is the rectangle height converted to pixels plus the
        /// pixel correction.
        /// </summary>
        private void AppendHeightProperty(StringBuilder styleDefinition, Rectangle rect, float heightCorrectionInPx)
        {
            StyleHelper.AppendProperty(styleDefinition,
                "height",
                (_context.ModelUnitsToPixelsF(rect.Height) + heightCorrectionInPx).ToPixels());
        }
    }
}
