/*
 * Classifies layout boxes as text-bearing spans, and estimates a box's height from the font of its
 * run.
 */
using DevExpress.XtraRichEdit.Layout;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class BoxExtensions
    {
        public static bool IsSpanBox(this Box box)
        {
            return box is TextBox || box is SingleSpaceBox || box is SpaceBoxa;
        }

        public static float CalculateBoxHeight(this Box box, InlineXbrlExportingContext context)
        {
            var run = box.GetRun(context.PieceTable);
            // Half of DoubleFontSize is the point size for normal script and a quarter for raised
            // or lowered script; e.g. 24 gives 12 or 6.
            var emSymbolsHeight = run.DoubleFontSize / (run.Script == DevExpress.Office.CharacterFormattingScript.Normal ? 2f : 4f);
            // Half the vertical offset is added before converting points to model units.
            return context.PointsToModelUnitsF(run.VerticalOffset / 2f + emSymbolsHeight);
        }
    }
}
