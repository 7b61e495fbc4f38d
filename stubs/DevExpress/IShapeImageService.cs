// Stands in for DevExpress RichEdit's shape image service (DevExpress.XtraRichEdit.Services): the
// document model's service that draws a picture, shape, connector or watermark as an image. Nothing
// here draws, so every call answers that there is no image.
using System.Drawing;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.Services
{
    public interface IShapeImageService
    {
        ShapeImage GetImage(IDrawingObject drawingObject, Rectangle bounds, float scale);
    }

    /// <summary>A drawing object drawn as an image.</summary>
    public class ShapeImage
    {
        public ShapeImage(OfficeImage officeImage, Rectangle actualBounds)
        {
            OfficeImage = officeImage;
            ActualBounds = actualBounds;
        }

        public OfficeImage OfficeImage { get; }
        public Rectangle ActualBounds { get; }
    }

    /// <summary>The service a document model starts with: it draws nothing, so it has no image.</summary>
    public class ShapeImageService : IShapeImageService
    {
        public ShapeImage GetImage(IDrawingObject drawingObject, Rectangle bounds, float scale) => null;
    }
}
