/*
 * Rewrites each text box whose text runs vertically into one with horizontal text, rotated by 90
 * or 270 degrees. Width and height are swapped and the container offsets shifted so the box keeps
 * its centre. All edits run between BeginUpdate and EndUpdate, so they are applied as one batch.
 */
using Common.DevExpressExtensions;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    internal sealed class TextWithVerticalDirectionPreprocessingService : ITextWithVerticalDirectionPreprocessingService
    {
        public void Preprocess(DevExpress.XtraRichEdit.API.Native.Document document, DevExpress.Office.DocumentModelUnitConverter unitConverter)
        {
            document.BeginUpdate();
            document.UpdateDocument(documentDocument => PreprocessTextBoxes(documentDocument, unitConverter));
            document.EndUpdate();
        }

        private static void PreprocessTextBoxes(DevExpress.XtraRichEdit.API.Native.SubDocument document, DevExpress.Office.DocumentModelUnitConverter unitConverter)
        {
            foreach (var textBoxShape in document.GetTextBoxShapes())
            {
                var innerShape = textBoxShape.GetInnerShape();

                if (innerShape.BodyProperties.VerticalText == DevExpress.Office.DrawingML.DrawingTextVerticalTextType.Vertical ||
                    innerShape.BodyProperties.VerticalText == DevExpress.Office.DrawingML.DrawingTextVerticalTextType.Vertical270)
                {
                    // Vertical maps to 90 degrees and Vertical270 to 270; the angle is then
                    // converted to model units.
                    var angle = innerShape.BodyProperties.VerticalText == DevExpress.Office.DrawingML.DrawingTextVerticalTextType.Vertical ? 90 : 270;

                    innerShape.RotationAngle = unitConverter.DegreeToModelUnits(angle);
                    (innerShape.Width, innerShape.Height) = (innerShape.Height, innerShape.Width);

                    var containerProperties = textBoxShape.GetContainerProperties();

                    // After the swap, Height holds the old width and Width the old height.
                    // Example: a 200×100 box becomes 100×200, the horizontal offset grows by 50
                    // and the vertical offset shrinks by 50, so the centre stays put. The int cast
                    // truncates odd differences.
                    containerProperties.HorizontalOffset += (int) ((innerShape.Height - innerShape.Width) / 2);
                    containerProperties.VerticalOffset += (int) ((innerShape.Width - innerShape.Height) / 2);

                    // necessary because ModelShapeBase.RotationAngle was assigned
                    innerShape.BodyProperties.VerticalText = DevExpress.Office.DrawingML.DrawingTextVerticalTextType.Horizontal;
                }
            }
        }
    }
}
