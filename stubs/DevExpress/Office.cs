// Stands in for DevExpress Office (DevExpress.Office and its Utils, Drawing, Model, Layout,
// NumberConverters, DrawingML namespaces): units, unit converters, fonts and images that the parts
// name. Converters do the unit arithmetic they are named for; nothing else here does real work.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Office
{
    public enum DocumentUnit { Document, Inch, Millimeter, Centimeter, Point }
    public enum CharacterFormattingScript { Normal, Subscript, Superscript }

    /// <summary>Converts the model's units (twips) to and from others.</summary>
    public class DocumentModelUnitConverter
    {
        public float ModelUnitsToPointsF(float value) => value / 20f;
        public int PointsToModelUnits(int value) => value * 20;
        public float PointsToModelUnitsF(float value) => value * 20f;
        public float ModelUnitsToPixelsF(float value, float dpi) => value * dpi / 1440f;
        public int ModelUnitsToPixels(int value) => ModelUnitsToPixels(value, 96f);
        public int ModelUnitsToPixels(int value, float dpi) => (int)Math.Round(value * dpi / 1440f);
        public Size ModelUnitsToPixels(Size value, float dpi) => new Size(ModelUnitsToPixels(value.Width, dpi), ModelUnitsToPixels(value.Height, dpi));
        public Rectangle ModelUnitsToPixels(Rectangle value, float dpi) => new Rectangle(ModelUnitsToPixels(value.X, dpi), ModelUnitsToPixels(value.Y, dpi), ModelUnitsToPixels(value.Width, dpi), ModelUnitsToPixels(value.Height, dpi));

        public int DegreeToModelUnits(float value) => (int)Math.Round(value * 60000f);
        public int ModelUnitsToDegree(int value) => value / 60000;
        public float ModelUnitsToPointsFRound(float value) => (float)Math.Round(value / 20f, 2);
    }
}

namespace DevExpress.Office.Utils
{
    /// <summary>Unit arithmetic: 1440 twips or 300 documents to an inch, 72 points to an inch.</summary>
    public static class Units
    {
        public static float TwipsToPixelsF(float value, float dpi) => value * dpi / 1440f;
        public static int PixelsToTwips(int value, float dpi) => (int)Math.Round(value * 1440f / dpi);
        public static int PixelsToDocuments(int value, float dpi) => (int)Math.Round(value * 300f / dpi);
        public static Point PixelsToDocuments(Point point, float dpiX, float dpiY) => new Point(PixelsToDocuments(point.X, dpiX), PixelsToDocuments(point.Y, dpiY));

        public static float PixelsToHundredthsOfMillimeter(int value, float dpi) => value * 2540f / dpi;
        public static float TwipsToDocumentsF(float value) => value * 300f / 1440f;
        public static long TwipsToPixelsL(long value, float dpi) => (long)Math.Round(value * dpi / 1440f);
    }

    /// <summary>An image of a document: it holds the picture it was made from.</summary>
    public class OfficeImage
    {
        public OfficeImage(Image nativeImage)
        {
            NativeImage = nativeImage;
        }

        public Image NativeImage { get; }
        public OfficeImageFormat RawFormat { get; set; }

        /// <summary>
        /// The format argument is ignored here and the image is always encoded as PNG, unlike
        /// DevExpress, which returns the bytes in the requested format.
        /// </summary>
        public byte[] GetImageBytesSafe(OfficeImageFormat format)
        {
            if (NativeImage == null)
                return new byte[0];
            using (var stream = new System.IO.MemoryStream())
            {
                NativeImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }

    public enum OfficeImageFormat { None, Bmp, Emf, Exif, Gif, Icon, Jpeg, MemoryBmp, Png, Tiff, Wmf }
}

namespace DevExpress.Office.Drawing
{
    /// <summary>A font of the document's font cache.</summary>
    public class FontInfo
    {
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Font Font { get; set; }

        public float Size => SizeInPoints;
        public bool Strikeout { get; set; }
        public bool Underline { get; set; }
        public int TextRotation { get; set; }
        public int NonBreakingSpaceWidth { get; set; } = 1;
    }

    public class FontCache
    {
        public List<FontInfo> Items { get; } = new List<FontInfo>();
        public FontInfo this[int index] => Items[index];

        public int CalcFontIndex(string fontName, float doubleFontSize, bool bold, bool italic, CharacterFormattingScript script, bool strikeout, bool underline, int textRotation)
        {
            // Fonts are matched here on name, size, bold and italic only. Script, strikeout,
            // underline and rotation are stored on a new entry but never compared, unlike
            // DevExpress, which takes them into account.
            var index = Items.FindIndex(f => f.Name == fontName && f.SizeInPoints == doubleFontSize / 2f && f.Bold == bold && f.Italic == italic);
            if (index >= 0)
                return index;
            Items.Add(new FontInfo { Name = fontName, SizeInPoints = doubleFontSize / 2f, Bold = bold, Italic = italic, Strikeout = strikeout, Underline = underline, TextRotation = textRotation });
            return Items.Count - 1;
        }
    }
}

namespace DevExpress.Office.Layout
{
    public class DocumentLayoutUnitConverter
    {
        public float Dpi { get; set; } = 96f;

        /// <summary>
        /// Returns the value unchanged whatever Dpi is, while DevExpress converts layout units to
        /// pixels.
        /// </summary>
        public float LayoutUnitsToPixelsF(float value) => value;
    }
}

namespace DevExpress.Office.NumberConverters
{
    public enum NumberingFormat { None, Decimal, DecimalZero, UpperRoman, LowerRoman, UpperLetter, LowerLetter, Bullet, Default = Decimal }
}

namespace DevExpress.Office.DrawingML
{
    public enum DrawingTextVerticalTextType { Horizontal, Vertical, Vertical270, WordArtVertical, EastAsianVertical, MongolianVertical, WordArtVerticalRightToLeft }
}
