/*
 * Writes each laid-out drawing object of a rich-text document to the inline XBRL HTML output as a
 * styled div that wraps an img element, or wraps the exported pages of a text box.
 * ExportDrawingObject picks a deferred export action by drawing-object type, and ExportBlock runs
 * it inside the div; the context's PieceTable is restored afterwards. Pictures, shapes, connectors
 * and watermarks are rendered through the context's ShapeImageService and re-encoded as base64 PNG
 * data URIs. EMF images and groups are instead inserted into a fresh document server and saved as
 * HTML, and the generated img src is reused. Text boxes are exported by a lazily resolved page
 * exporter that shares this class's context and writer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Common.Extensions;
using DevExpress.Office.Drawing;
using DevExpress.Office.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Services;
using Data.Interfaces;
using IDocumentFactory = Data.Interfaces.IDocumentFactory;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using Unity;
using Prism.Logging;
using SuccincT.Options;
using EnsureThat;
using System.Windows.Media.Imaging;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Services
{
    /// <summary>
    /// Each instance is bound to one exporting context for its whole life, and all markup goes to
    /// that context's writer.
    /// </summary>
    internal sealed class DrawingObjectExporter : IDrawingObjectExporter
    {
        /// <summary>
        /// Every non-EMF raster image is re-encoded to this format. It is also a case label in
        /// GetBitmapEncoder, so it must stay a lowercase key that switch recognises.
        /// </summary>
        private const string DefaultImageExtension = "png";
        private readonly IBlockStyleDefinitionService _blockStyleDefinitionService;

        private readonly IDocumentFactory _documentFactory;
        private readonly IUnityContainer _container;
        private readonly ILoggerFacade _logger;
        private readonly IHtmlWriter _writer;
        private readonly InlineXbrlExportingContext _context;
        private IPageExporter _pageExporter;

        /// <summary>
        /// The page exporter is resolved on first use from a container factory and invoked with
        /// this same context, so text-box pages write into the same writer. Documents without text
        /// boxes never create one.
        /// </summary>
        private IPageExporter PageExporter => _pageExporter ?? (_pageExporter = _container.Resolve<Func<InlineXbrlExportingContext, IPageExporter>>().Invoke(_context));

        public DrawingObjectExporter(Func<InlineXbrlExportingContext, IBlockStyleDefinitionService> blockStyleDefinitionServiceFactory,
            IDocumentFactory documentFactory, IUnityContainer container, ILoggerFacade logger,
            InlineXbrlExportingContext context)
        {
            Ensure.That(blockStyleDefinitionServiceFactory, nameof(blockStyleDefinitionServiceFactory)).IsNotNull();
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            // The block style service is created per context through the injected factory rather
            // than shared.
            _blockStyleDefinitionService = blockStyleDefinitionServiceFactory.Invoke(context);

            _documentFactory = documentFactory;
            _container = container;
            _logger = logger;
            _writer = context.Writer;
            _context = context;
        }

        public void ExportDrawingObject(DrawingObjectBox drawingObjectBox, Rectangle parentRect)
        {
            var drawingObjectRun = drawingObjectBox.GetDrawingObjectRun();
            var alignment = TryGetAlignment(drawingObjectRun);

            // The action is built here but only run inside ExportBlock, so the wrapping div and
            // its style attribute are written before the image and the div is closed after it.
            var exportImage = TryGetExportImage(drawingObjectBox, drawingObjectRun, parentRect, alignment);
            if (exportImage == null)
            {
                // Unsupported drawing-object types are logged and produce no markup at all, not
                // even the wrapping div.
                _logger.Error($"Unsupported '{drawingObjectRun.DrawingObject.GetType().Name}' drawing object");
                return;
            }

            // The shared context's PieceTable is saved and put back around the block, so whatever
            // nested export leaves there does not carry over to the caller's following content.
            var pieceTableBackup = _context.PieceTable;
            ExportBlock(exportImage, drawingObjectBox, parentRect, CalculateZIndex(drawingObjectBox, drawingObjectRun));
            _context.PieceTable = pieceTableBackup;
        }

        public void ExportImageToBase64(float width, float height, string extension, byte[] bytes, string alignment = null)
        {
            // The extension is lowercased into the MIME type, so "PNG" becomes
            // data:image/png;base64,... followed by the encoded bytes.
            WriteImage(width, height, $"data:image/{extension.ToLower()};base64,{Convert.ToBase64String(bytes)}", alignment);
        }

        /// <summary>
        /// Returns a CSS float value only for square, tight or through wrapping, and null for every
        /// other wrap type, which means no float is emitted. Right alignment yields "right"; every
        /// other horizontal alignment, including centre, yields "left".
        /// </summary>
        private static string TryGetAlignment(DrawingObjectContainerRun drawingObjectRun)
        {
            if (drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Square &&
                drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Tight &&
                drawingObjectRun.TextWrap.Type != DrawingObjectTextWrapType.Through) return null;
            return drawingObjectRun.ContainerProperties.HorizontalPositionAlignment != DrawingObjectHorizontalPositionAlignment.Right ? "left" : "right";
        }

        /// <summary>
        /// Each case captures its arguments in a closure, so nothing is rendered until ExportBlock
        /// invokes the action. Null signals an unsupported type to the caller.
        /// </summary>
        private Action TryGetExportImage(DrawingObjectBox drawingObjectBox,
            DrawingObjectContainerRun drawingObjectRun, Rectangle parentRect, string alignment)
        {
            switch (drawingObjectRun.DrawingObject)
            {
                case ModelPicture modelPicture:
                    return () => ExportPicture(drawingObjectBox, modelPicture, parentRect, alignment);

                case ModelShape shape:
                    return () => ExportShape(drawingObjectBox, shape, parentRect, alignment);

                case ModelConnector connector:
                    return () => ExportConnector(drawingObjectBox, connector, parentRect, alignment);

                case ModelGroup _:
                    return () => ExportGroup(drawingObjectBox, parentRect, alignment);

                case ModelWatermark watermark:
                    return () => ExportWatermark(drawingObjectBox, watermark, parentRect, alignment);

                default:
                    return null;
            }
        }

        /// <summary>
        /// A floating object with no text wrap, or with a negative ZOrder, is lifted to 0. Inline
        /// objects always keep their ZOrder. For example, a floating square-wrapped object with
        /// ZOrder -3 gets 0, while an inline one with ZOrder -3 keeps -3.
        /// </summary>
        private static int CalculateZIndex(DrawingObjectBox drawingObjectBox, DrawingObjectContainerRun drawingObjectRun)
        {
            if (!drawingObjectRun.Inline && (drawingObjectRun.TextWrap.Type == DrawingObjectTextWrapType.None || drawingObjectBox.Placement.ZOrder < 0))
                return 0;
            return drawingObjectBox.Placement.ZOrder;
        }

        /// <summary>
        /// A shape whose text box has an empty piece table is not treated as a text box, so it is
        /// rendered as an image like any other shape.
        /// </summary>
        private static bool IsTextBox(ModelShape shape) => shape.TextBox != null && !shape.TextBox.Content.PieceTable.IsEmpty;

        private void ExportBlock(Action exportImage, DrawingObjectBox drawingObjectBox, Rectangle parentRect,
            int zIndex)
        {
            _writer.StartTag("div");

            var styleDefinition = new StringBuilder();
            var drawingObjectRun = drawingObjectBox.GetDrawingObjectRun();
            if (drawingObjectRun.Inline)
                StyleHelper.AppendProperty(styleDefinition, "display", "inline-block");

            // Watermarks are positioned by Bounds, and every other object by ActualSizeBounds.
            // Inline objects are positioned relative and floating ones absolute.
            _blockStyleDefinitionService.AppendBlockProperties(styleDefinition,
                drawingObjectRun.DrawingObject is ModelWatermark ? drawingObjectBox.Bounds : drawingObjectBox.ActualSizeBounds,
                parentRect, 0, 0,
                drawingObjectRun.Inline ? "relative" : "absolute",
                zIndex);
            // Added after the block properties so it overrides any computed left offset and lets
            // inline boxes stay in the text flow.
            if (drawingObjectRun.Inline)
                StyleHelper.AppendProperty(styleDefinition, "left", "unset");

            // A text box is not rendered as an image, so its fill, border and rotation have to be
            // carried by this div's style instead.
            if (drawingObjectRun.DrawingObject is ModelShape shape && IsTextBox(shape))
                AddTextBoxProperties(styleDefinition, shape);

            // The style attribute must be added before exportImage writes the first child tag.
            _writer.AddAttribute("style", styleDefinition.ToString());

            exportImage();

            _writer.EndFullTag();
        }

        /// <summary>
        /// A fill colour with zero alpha is treated as transparent and skipped. A border is written
        /// only for a nonzero outline width with a solid fill of nonzero alpha; any other fill kind
        /// yields no border.
        /// </summary>
        private void AddTextBoxProperties(StringBuilder styleDefinition, ModelShape shape)
        {
            var backgroundColor = shape.GetInstancePropertyValue<Color>("FillColor");
            if (backgroundColor.A != 0)
                StyleHelper.AppendProperty(styleDefinition, "background-color", HtmlConvert.ToHtml(backgroundColor));

            var outline = shape.ShapeProperties.Outline;
            var borderColor = (outline.Fill as DrawingSolidFill)?.Color.FinalColor;
            // The method group binds to the int overload of ConvertModelUnitsToPixels here.
            Func<int, string> convert = _context.ConvertModelUnitsToPixels;
            if (outline.Width != 0 && borderColor.HasValue)
            {
                if (borderColor.Value.A != 0)
                    StyleHelper.AppendProperty(styleDefinition, "border",
                        convert(outline.Width) + " " + GetBorderStyle(outline) + " " + HtmlConvert.ToHtml(borderColor.Value));
            }

            // The modulo keeps C#'s sign rules. A 450 degree angle becomes rotate(90deg), while
            // 360 becomes 0 and no transform is written.
            var angle = _context.ModelUnitsToDegree(shape.RotationAngle) % 360;
            if (angle == 0)
                return;

            StyleHelper.AppendProperty(styleDefinition, "transform", $"rotate({angle}deg)");
        }

        /// <summary>
        /// A double compound outline takes priority over dashing. The dash variants map to dashed
        /// and the dot variants to dotted; every other dashing value falls back to solid.
        /// </summary>
        private static string GetBorderStyle(Outline outline)
        {
            if (outline.CompoundType == OutlineCompoundType.Double) return "double";

            switch (outline.Dashing)
            {
                case OutlineDashing.Dash:
                case OutlineDashing.LongDash:
                case OutlineDashing.SystemDash:
                    return "dashed";
                case OutlineDashing.Dot:
                case OutlineDashing.SystemDot:
                    return "dotted";
                default:
                    return "solid";
            }
        }

        private void ExportPicture(DrawingObjectBox drawingObjectBox, ModelPicture picture, Rectangle parentRect, string alignment)
        {
            // The picture's own image is used only when DrawPictureOnly is set and the rotation is
            // a whole multiple of 360 degrees. Otherwise the picture is rendered through
            // ShapeImageService so that effects and rotation are included.
            var image = picture.GetInstancePropertyValue<bool>("DrawPictureOnly") &&
                                 _context.ModelUnitsToDegree(picture.RotationAngle) % 360 == 0
                ? picture.Image
                : _context.ShapeImageService.GetImage(picture, drawingObjectBox.ActualSizeBounds, 1)?.OfficeImage;

            // With no image, nothing is written inside the div that ExportBlock has already
            // opened.
            if (image == null) return;
            ExportImage(drawingObjectBox, image, picture.Width, picture.Height, parentRect, alignment);
        }

        private void ExportImage(DrawingObjectBox drawingObjectBox, OfficeImage image, float containerWidth, float containerHeight,
            Rectangle parentRect, string alignment)
        {
            (var width, var height) = CalculateImageSizeInPx(drawingObjectBox, containerWidth, containerHeight, parentRect);

            // EMF images are not re-encoded here. The object is routed through DevExpress HTML
            // export and its img src is reused. Width and height are emitted only if the generated
            // img carried them, or always for a watermark.
            if (image.RawFormat == OfficeImageFormat.Emf)
            {
                var element = GetImageElementFromGeneratedHtml(drawingObjectBox);
                if (element == null) return;
                var isWaterMark = drawingObjectBox.GetDrawingObjectRun().DrawingObject is ModelWatermark;
                WriteImage(element.TryGetFloatAttribute("width").HasValue || isWaterMark ? width : Option<float>.None(),
                    element.TryGetFloatAttribute("height").HasValue || isWaterMark ? height : Option<float>.None(),
                    element.GetAttribute("src"),
                    alignment);
                return;
            }

            // The image is decoded at its native pixel size and re-encoded as PNG. The displayed
            // size comes from the CSS width and height, not from the bitmap.
            var bytes = GetBytes(image, image.NativeImage.Width, image.NativeImage.Height, DefaultImageExtension);
            ExportImageToBase64(width, height, DefaultImageExtension, bytes, alignment);
        }

        /// <summary>
        /// Converts the container size to pixels. For floating objects whose bottom edge passes the
        /// parent rectangle, the height is reduced by the overflow. For example, with a parent
        /// height of 1000, a top of 800 and a container height of 300, diff is -100 model units,
        /// and height shrinks by that many pixels, truncated to int. Inline objects are never
        /// clipped.
        /// </summary>
        private (float, float) CalculateImageSizeInPx(DrawingObjectBox drawingObjectBox, float containerWidth,
            float containerHeight, Rectangle parentRect)
        {
            var width = _context.ModelUnitsToPixelsF(containerWidth);
            var height = _context.ModelUnitsToPixelsF(containerHeight);

            var diff = parentRect.Height - drawingObjectBox.ActualSizeBounds.Top - containerHeight;
            var diffInPx = _context.ModelUnitsToPixelsF(diff);
            if (diffInPx < 0 && !drawingObjectBox.GetDrawingObjectRun().Inline)
                height = (int)(height + diffInPx);
            return (width, height);
        }

        /// <summary>
        /// A new document server is created on each call. Images are embedded so the img src
        /// carries the image itself rather than a file reference. Returns the first img of the
        /// parsed HTML, or null when the output has none.
        /// </summary>
        private IElement GetImageElementFromGeneratedHtml(DrawingObjectBox drawingObjectBox)
        {
            var documentServer = _documentFactory.CreateDocumentServer();
            documentServer.Options.Export.Html.EmbedImages = true;
            documentServer.Options.Export.Html.Encoding = Encoding.UTF8;
            InsertDrawingObjectBox(documentServer, drawingObjectBox);

            using (var stream = new MemoryStream())
            {
                documentServer.Document.SaveDocument(stream, DocumentFormat.Html);
                // The stream is rewound after saving so the parser reads from the start.
                stream.Position = 0;

                return new HtmlParser().ParseDocument(stream).QuerySelector("img");
            }
        }

        /// <summary>
        /// Inserts the object at the start of the server's main piece table. A watermark is
        /// inserted as an inline picture of its cached image at ActualSizeBounds. Unsupported types
        /// are logged and leave the document empty, so the caller finds no img.
        /// </summary>
        private void InsertDrawingObjectBox(RichEditDocumentServer documentServer, DrawingObjectBox drawingObjectBox)
        {
            var drawingObjectRun = drawingObjectBox.GetDrawingObjectRun();
            var documentModel = (DocumentModel)documentServer.Model;
            var docPos = documentModel.MainPieceTable.DocumentStartLogPosition;
            switch (drawingObjectRun.DrawingObject)
            {
                case ModelPicture modelPicture:
                    documentModel.MainPieceTable.InsertDrawingPicture(docPos, modelPicture, true, true);
                    break;
                case ModelShape shape:
                    documentModel.MainPieceTable.InsertDrawingShape(docPos, shape, true, false, true);
                    break;
                case ModelConnector connector:
                    documentModel.MainPieceTable.InsertDrawingConnector(docPos, connector, true, false, true);
                    break;
                case ModelGroup group:
                    documentModel.MainPieceTable.InsertDrawingGroup(docPos, group, true);
                    break;
                case ModelWatermark watermark:
                    var image = watermark.GetCachedImage(drawingObjectBox.ActualSizeBounds);
                    documentModel.MainPieceTable.InsertInlinePicture(docPos, image);
                    break;
                default:
                    _logger.Error($"Unsupported '{drawingObjectRun.DrawingObject.GetType().Name}' drawing object");
                    break;
            }
        }

        /// <summary>
        /// A decode dimension is set only when it is positive, so zero or negative targets leave
        /// the decoder's own size. The source bytes are read in the image's raw format.
        /// </summary>
        private static byte[] GetBytes(OfficeImage image, int targetWidth, int targetHeight, string targetImageExtension)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();

            if (targetWidth > 0)
                bitmapImage.DecodePixelWidth = targetWidth;
            if (targetHeight > 0)
                bitmapImage.DecodePixelHeight = targetHeight;

            var bytes = image.GetImageBytesSafe(image.RawFormat);
            bitmapImage.StreamSource = new MemoryStream(bytes);
            bitmapImage.CreateOptions = BitmapCreateOptions.None;
            bitmapImage.CacheOption = BitmapCacheOption.Default;
            bitmapImage.EndInit();

            return GetEncodedImageData(bitmapImage, targetImageExtension);
        }

        /// <summary>
        /// Encodes the single decoded frame into memory, rewinds, and copies the whole stream into
        /// a byte array of its length.
        /// </summary>
        private static byte[] GetEncodedImageData(BitmapImage bitmapImage, string targetImageExtension)
        {
            using (var stream = new MemoryStream())
            {
                BitmapEncoder encoder = GetBitmapEncoder(targetImageExtension);

                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                encoder.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);

                using (var binaryReader = new BinaryReader(stream))
                {
                    var encodedImageData = new byte[stream.Length];
                    binaryReader.Read(encodedImageData, 0, encodedImageData.Length);
                    return encodedImageData;
                }
            }
        }

        /// <summary>
        /// Matching ignores case through ToLower, and unknown extensions throw
        /// ArgumentOutOfRangeException. Within this class, only DefaultImageExtension is ever
        /// passed in.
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
                case DefaultImageExtension:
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

        private void ExportShape(DrawingObjectBox drawingObjectBox, ModelShape shape, Rectangle parentRect, string alignment)
        {
            // Text boxes bypass image rendering, and parentRect and alignment are not used for
            // them.
            if (IsTextBox(shape))
            {
                ExportTextBox(drawingObjectBox, shape);
                return;
            }

            var imageResult = _context.ShapeImageService.GetImage(shape, drawingObjectBox.ActualSizeBounds, 1);
            if (imageResult == null) return;

            // The shape's own Width and Height serve as the container size for pixel sizing and
            // clipping.
            ExportImage(drawingObjectBox, imageResult.OfficeImage, shape.Width, shape.Height, parentRect, alignment);
        }

        /// <summary>
        /// The style attribute is written only when TryCreateImageStyle yields a value. The alt
        /// text is fixed.
        /// </summary>
        private void WriteImage(Option<float> width, Option<float> height, string source, string alignment = null)
        {
            _writer.StartTag("img");

            TryCreateImageStyle(width, height, alignment.AsStringOption())
                .MatchExec(s => _writer.AddAttribute("style", s));
            _writer.AddAttribute("alt", "image");
            _writer.AddAttribute("src", source);

            _writer.EndTag();
        }

        /// <summary>
        /// Width, height and float are each appended only when their option holds a value. The
        /// joined string goes through AsStringOption, which WriteImage matches to decide on the
        /// attribute.
        /// </summary>
        private static Option<string> TryCreateImageStyle(Option<float> width, Option<float> height, Option<string> alignment)
        {
            var styleDefinition = new StringBuilder();
            width.MatchExec(w => StyleHelper.AppendProperty(styleDefinition, "width", HtmlHelper.ToPixels(w)));
            height.MatchExec(h => StyleHelper.AppendProperty(styleDefinition, "height", HtmlHelper.ToPixels(h)));
            alignment.MatchExec(al => StyleHelper.AppendProperty(styleDefinition, "float", al));

            return styleDefinition.ToString().AsStringOption();
        }

        private void ExportTextBox(DrawingObjectBox drawingObjectBox, ModelShape shape)
        {
            var textBoxContent = shape.TextBox.Content;
            var pieceTable = textBoxContent.PieceTable;

            // The wrapper lays out the text box's own piece table using the drawing box's document
            // layout, and its pages are then exported one by one.
            var documentLayout = new DocumentLayoutWrapper(drawingObjectBox.DocumentLayout, pieceTable);

            _writer.StartTag("div");

            // The padding attribute has to be added right after StartTag, before the page exporter
            // writes any child elements.
            AddPaddingIfNeeded(shape);

            foreach (var page in documentLayout.Pages)
            {
                PageExporter.Export(page, pieceTable, false, Option<string>.None());
            }

            _writer.EndFullTag();
        }

        private void AddPaddingIfNeeded(ModelShape shape)
        {
            var inset = shape.BodyProperties.Inset;
            // An all-zero inset writes no style attribute.
            if (inset.Left == 0 && inset.Top == 0 && inset.Right == 0 && inset.Bottom == 0)
                return;

            // This binds the float overload of ConvertModelUnitsToPixels. The values follow the
            // CSS shorthand order: top, right, bottom, left.
            Func<float, string> convert = _context.ConvertModelUnitsToPixels;
            _writer.AddAttribute("style",
                StyleHelper.GetProperty("padding", $"{convert(inset.Top)} {convert(inset.Right)} {convert(inset.Bottom)} {convert(inset.Left)}"));
        }

        private void ExportConnector(DrawingObjectBox drawingObjectBox, ModelConnector connector, Rectangle parentRect, string alignment)
        {
            var imageResult = _context.ShapeImageService.GetImage(connector, drawingObjectBox.ActualSizeBounds, 1);
            if (imageResult == null) return;

            // The rendered image's ActualBounds are used as the container size, rather than the
            // connector's own dimensions.
            var bounds = imageResult.ActualBounds;
            ExportImage(drawingObjectBox, imageResult.OfficeImage, bounds.Width, bounds.Height, parentRect, alignment);
        }

        private void ExportGroup(DrawingObjectBox drawingObjectBox, Rectangle parentRect, string alignment)
        {
            // Groups always take the generated-HTML path, whatever their image format, and are
            // sized from the box's ActualSizeBounds. Unlike the EMF path, no size is forced when
            // the generated img lacks one.
            var bounds = drawingObjectBox.ActualSizeBounds;
            (var width, var height) = CalculateImageSizeInPx(drawingObjectBox, bounds.Width, bounds.Height, parentRect);

            var element = GetImageElementFromGeneratedHtml(drawingObjectBox);
            if (element == null) return;

            WriteImage(element.TryGetFloatAttribute("width").HasValue ? width : Option<float>.None(),
                element.TryGetFloatAttribute("height").HasValue ? height : Option<float>.None(),
                element.GetAttribute("src"),
                alignment);
        }

        private void ExportWatermark(DrawingObjectBox drawingObjectBox, ModelWatermark watermark, Rectangle parentRect, string alignment)
        {
            var imageResult = _context.ShapeImageService.GetImage(watermark, drawingObjectBox.ActualSizeBounds, 1);
            if (imageResult == null) return;

            // As with connectors, the rendered bounds size the image, while ExportBlock positions
            // the wrapping div by the watermark's Bounds.
            var bounds = imageResult.ActualBounds;
            ExportImage(drawingObjectBox, imageResult.OfficeImage, bounds.Width, bounds.Height, parentRect, alignment);
        }
    }
}
