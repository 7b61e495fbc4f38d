/*
 * Writes a rich-edit document's drawing objects as HTML img tags into the writer held by the
 * shared export context. ExportDrawingObject chooses the path by the kind of drawing object, and
 * both pictures and shapes end up in ExportImage. ExportImage handles EMF images by exporting the
 * run through a temporary document to HTML and reusing that output's img source. Other images are
 * decoded again to PNG at the target pixel size and embedded as base64 data. Every written tag
 * goes through WriteImage, which adds a float style when the text wrap yields an alignment.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.Model;
    using EnsureThat;
    using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
    using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
    using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
    using System;
    using System.IO;
    using AngleSharp.Html.Parser;
    using Common.Extensions;
    using Data.Interfaces;
    using System.Windows.Media.Imaging;
    using DevExpress.Office.Utils;
    using Prism.Logging;
    using SuccincT.Functional;

    internal sealed class LegacyDrawingObjectExporter : ILegacyDrawingObjectExporter
    {
        private readonly IDocumentFactory _documentFactory;
        private readonly ILoggerFacade _logger;
        private readonly IHtmlWriter _writer;
        private readonly LegacyInlineXbrlExportingContext _context;

        public LegacyDrawingObjectExporter(IDocumentFactory documentFactory, ILoggerFacade logger, LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _documentFactory = documentFactory;
            _logger = logger;
            _writer = context.Writer;
            _context = context;
        }

        /// <summary>
        /// The alignment is worked out before the switch so that the picture and shape paths use
        /// the same value. A picture reaches the picture case only when it is inline or has some
        /// text wrap. Any drawing object that matches no case is logged and nothing is written for
        /// it.
        /// </summary>
        public void ExportDrawingObject(DrawingObjectRun drawingObjectRun)
        {
            string alignment = TryGetAlignment(drawingObjectRun);

            switch (drawingObjectRun.DrawingObject)
            {
                case ModelPicture picture when drawingObjectRun.Inline || drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.None:
                    ExportImage(drawingObjectRun, picture.Image, picture.Width, picture.Height, alignment);
                    break;
                case ModelShape shape:
                    ExportShape(drawingObjectRun, shape, alignment);
                    break;
                default:
                    _logger.Error($"Unsupported '{drawingObjectRun.DrawingObject.GetType().Name}' drawing object");
                    break;
            }
        }

        /// <summary>
        /// The extension is lower-cased into the media type, so "PNG" gives a source starting with
        /// data:image/png;base64, followed by the encoded bytes.
        /// </summary>
        public void ExportImageToBase64(float width, float height, string extension, byte[] bytes,
            string alignment = null)
        {
            WriteImage(width, height, $"data:image/{extension.ToLower()};base64,{Convert.ToBase64String(bytes)}",
                alignment);
        }

        /// <summary>
        /// Only square, tight and through wrapping give a float. Every horizontal alignment other
        /// than Right maps to "left", so a centered object also floats left. A null result makes
        /// WriteImage leave out the style attribute.
        /// </summary>
        private static string TryGetAlignment(DrawingObjectRun drawingObjectRun)
        {
            if (drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Square &&
                drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Tight &&
                drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Through)
            {
                return null;
            }

            return drawingObjectRun.ContainerProperties.HorizontalPositionAlignment != DrawingObjectHorizontalPositionAlignment.Right
                ? "left"
                : "right";
        }

        private void ExportImage(DrawingObjectRun drawingObjectRun, OfficeImage image, float containerWidth, float containerHeight, string alignment)
        {
            // Container sizes are in twips and are converted per axis with the factory's DPI, then
            // turned into an int. For example, 1440 twips at 96 DPI gives 96 pixels.
            int width = Units.TwipsToPixelsF(containerWidth, _documentFactory.DpiX).Into(Convert.ToInt32);
            int height = Units.TwipsToPixelsF(containerHeight, _documentFactory.DpiY).Into(Convert.ToInt32);

            // The return keeps EMF images out of the PNG path. If no img source is found, nothing
            // at all is written for the run.
            if (image.RawFormat == OfficeImageFormat.Emf)
            {
                string source = GetEmfImageSource(drawingObjectRun);
                if (source != null)
                {
                    WriteImage(width, height, source, alignment);
                }

                return;
            }

            byte[] bytes = GetBytes(image, width, height, "png");

            ExportImageToBase64(width, height, "png", bytes, alignment);
        }

        /// <summary>
        /// Copies only this run's range from the context document into a new document and saves
        /// that as HTML with embedded images. It then parses the HTML and returns the src of the
        /// first img element, or null when the output has none.
        /// </summary>
        private string GetEmfImageSource(DrawingObjectRun drawingObjectRun)
        {
            RichEditDocumentServer server = _documentFactory.CreateDocumentServer();
            server.Options.Export.Html.EmbedImages = true;
            server.Options.Export.Html.Encoding = System.Text.Encoding.UTF8;
            Document document = server.Document;

            document.InsertDocumentContent(document.CreatePosition(0),
                _context.DocumentContent.CreateRange(drawingObjectRun.GetPosition().LogPosition.ToInt(),
                    drawingObjectRun.Length));

            using (MemoryStream stream = new MemoryStream())
            {
                document.SaveDocument(stream, DocumentFormat.Html);
                // The stream must be rewound after saving, or the parser starts at the end and
                // reads an empty document.
                stream.Position = 0;

                AngleSharp.Dom.IDocument angleSharpDocument = new HtmlParser().ParseDocument(stream);

                return angleSharpDocument.QuerySelector("img")?.GetAttribute("src");
            }
        }

        /// <summary>
        /// Decode sizes must be set between BeginInit and EndInit. Each size is set only when it is
        /// positive, so a size of zero leaves that axis to the decoder.
        /// </summary>
        private static byte[] GetBytes(OfficeImage image, int targetWidth, int targetHeight, string targetImageExtension)
        {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            if (targetWidth > 0)
            {
                bitmapImage.DecodePixelWidth = targetWidth;
            }

            if (targetHeight > 0)
            {
                bitmapImage.DecodePixelHeight = targetHeight;
            }

            byte[] imageBytes = image.GetImageBytesSafe(image.RawFormat);

            bitmapImage.StreamSource = new MemoryStream(imageBytes);
            bitmapImage.CreateOptions = BitmapCreateOptions.None;
            bitmapImage.CacheOption = BitmapCacheOption.Default;
            bitmapImage.EndInit();

            return GetEncodedImageData(bitmapImage, targetImageExtension);
        }

        private static byte[] GetEncodedImageData(BitmapImage bitmapImage, string targetImageExtension)
        {
            // The image is encoded as a single frame. The stream is then rewound so the reader can
            // copy its whole length into the returned array.
            using (MemoryStream stream = new MemoryStream())
            {
                BitmapEncoder bitmapEncoder = GetBitmapEncoder(targetImageExtension);
                bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                bitmapEncoder.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);

                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte[] bytes = new byte[stream.Length];
                    reader.Read(bytes, 0, bytes.Length);

                    return bytes;
                }
            }
        }

        /// <summary>
        /// Matching ignores case, and any extension not listed throws. Within this class the only
        /// caller passes "png".
        /// </summary>
        private static BitmapEncoder GetBitmapEncoder(string imageExtension)
        {
            switch (imageExtension.ToLower())
            {
                case "jpg":
                case "jpeg":
                    return new JpegBitmapEncoder();
                case "bmp":
                    return new BmpBitmapEncoder();
                case "png":
                    return new PngBitmapEncoder();
                case "tif":
                case "tiff":
                    return new TiffBitmapEncoder();
                case "gif":
                    return new GifBitmapEncoder();
                case "wmp":
                    return new WmpBitmapEncoder();
                default:
                    throw new ArgumentOutOfRangeException($"Unsupported '{imageExtension}' preferred format");
            }
        }

        private void ExportShape(DrawingObjectRun drawingObjectRun, ModelShape shape, string alignment)
        {
            // The shape's cached rendering of its render bounds is exported at the shape's own
            // size. When there is no cached image, no tag is written.
            OfficeImage image = shape.GetCachedImage(shape.GetRenderBounds());
            if (image != null)
            {
                ExportImage(drawingObjectRun, image, shape.Width, shape.Height, alignment);
            }

            // Text box content is never exported; it only produces a log entry.
            if (shape.TextBox != null && shape.DrawingShapeProperties.TextBox)
            {
                _logger.Info("Export of TextBoxes is temporarily not supported");
            }
        }

        /// <summary>
        /// Attributes are added in a fixed order, and the alt text is always "image". The style
        /// attribute appears only when an alignment is given.
        /// </summary>
        private void WriteImage(float width, float height, string source, string alignment = null)
        {
            _writer.StartTag("img");
            _writer.AddAttribute("width", width.ToInvariant());
            _writer.AddAttribute("height", height.ToInvariant());
            _writer.AddAttribute("alt", "image");
            _writer.AddAttribute("src", source);
            if (alignment != null)
            {
                _writer.AddAttribute("style", StyleHelper.GetProperty("float", alignment));
            }

            _writer.EndTag();
        }
    }
}
