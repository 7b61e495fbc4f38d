/*
 * Captures a run's character formatting as a value that can be compared and hashed. It is built
 * either from a text run or from merged formatting plus font info. Both constructors halve the
 * doubled size and offset units and resolve the foreground colour through the document model, so
 * the two sources give comparable values. Equals and GetHashCode cover the same full set of
 * properties.
 */
using System;
using System.Drawing;
using DevExpress.Office;
using DevExpress.Office.Drawing;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    /// <summary>
    /// Contains style-related data of a <see cref="TextRunBase"/>, governing the appearance of span element.
    /// </summary>
    internal sealed class TextRunStyleContainer : IEquatable<TextRunStyleContainer>
    {
        private TextRunStyleContainer()
        {
        }

        public TextRunStyleContainer(TextRunBase textRun, DocumentModel documentModel)
        {
            Ensure.That(textRun, nameof(textRun)).IsNotNull();
            Ensure.That(documentModel, nameof(documentModel)).IsNotNull();

            FontCacheIndex = textRun.FontCacheIndex;
            FontName = textRun.FontName;
            FontBold = textRun.FontBold;
            FontItalic = textRun.FontItalic;
            ForeColor = documentModel.GetColor(textRun.ForeColorIndex);
            // An empty background becomes transparent, the same value the other constructor always
            // sets, so a run with no background compares equal to a transparent one.
            BackColor = textRun.BackColor == DXColor.Empty ? DXColor.Transparent : textRun.BackColor;
            UnderlineType = textRun.FontUnderlineType;
            StrikeoutType = textRun.FontStrikeoutType;
            Script = textRun.Script;
            AllCaps = textRun.AllCaps;
            SmallCaps = textRun.SmallCaps;
            // DoubleFontSize is in half points, so 21 gives a size of 10.5.
            FontSize = textRun.DoubleFontSize / 2f;
            Scale = textRun.Scale;
            Spacing = textRun.Spacing;
            // The vertical offset is halved in the same way.
            VerticalOffset = textRun.VerticalOffset / 2f;
            Hidden = textRun.Hidden;
        }

        public TextRunStyleContainer(MergedCharacterFormattingInfo formattingInfo, FontInfo fontInfo,
            DocumentModel documentModel)
        {
            Ensure.That(formattingInfo, nameof(formattingInfo)).IsNotNull();
            Ensure.That(fontInfo, nameof(fontInfo)).IsNotNull();
            Ensure.That(documentModel, nameof(documentModel)).IsNotNull();
            // The font index comes from the document's font cache, using name, size, bold, italic
            // and script from the formatting and strikeout, underline and rotation from the font
            // info.
            FontCacheIndex = CalculateFontIndex(formattingInfo, fontInfo, documentModel);
            FontName = formattingInfo.FontName;
            FontBold = formattingInfo.FontBold;
            FontItalic = formattingInfo.FontItalic;
            ForeColor = documentModel.GetColor(formattingInfo.ForeColorIndex);
            // Merged formatting carries no background here, so it is fixed at transparent to match
            // the run-based constructor.
            BackColor = DXColor.Transparent;
            UnderlineType = formattingInfo.FontUnderlineType;
            StrikeoutType = formattingInfo.FontStrikeoutType;
            Script = formattingInfo.Script;
            AllCaps = formattingInfo.AllCaps;
            SmallCaps = formattingInfo.SmallCaps;
            FontSize = formattingInfo.DoubleFontSize / 2f;
            Scale = formattingInfo.Scale;
            Spacing = formattingInfo.Spacing;
            VerticalOffset = formattingInfo.VerticalOffset / 2f;
            Hidden = formattingInfo.Hidden;
        }

        public int FontCacheIndex { get; }

        public string FontName { get; }

        public bool FontBold { get; }

        public bool FontItalic { get; }

        public Color ForeColor { get; }

        public Color BackColor { get; }

        public UnderlineType UnderlineType { get; }

        public StrikeoutType StrikeoutType { get; }

        public CharacterFormattingScript Script { get; }

        public bool AllCaps { get; }

        public bool SmallCaps { get; }

        /// <summary>
        /// FontSize and Hidden are mutable and part of the hash, so change them only on a clone
        /// that is not yet stored as a key.
        /// </summary>
        public float FontSize { get; set; }

        public int Scale { get; }

        public int Spacing { get; }

        public float VerticalOffset { get; }

        public bool Hidden { get; set; }

        /// <summary>
        /// A shallow copy is enough because every field is a value type or an immutable string.
        /// </summary>
        public TextRunStyleContainer Clone()
        {
            return (TextRunStyleContainer) MemberwiseClone();
        }

        public bool Equals(TextRunStyleContainer other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Every property takes part; FontSize uses Equals, so two NaN sizes count as equal.
            return FontCacheIndex == other.FontCacheIndex && FontName == other.FontName &&
                   FontBold == other.FontBold && FontItalic == other.FontItalic &&
                   ForeColor.Equals(other.ForeColor) && BackColor.Equals(other.BackColor) &&
                   UnderlineType == other.UnderlineType && StrikeoutType == other.StrikeoutType &&
                   Script == other.Script && AllCaps == other.AllCaps && SmallCaps == other.SmallCaps &&
                   FontSize.Equals(other.FontSize) && Scale == other.Scale && Spacing == other.Spacing &&
                   VerticalOffset == other.VerticalOffset && Hidden == other.Hidden;
        }

        public override bool Equals(object obj)
        {
            // Falls back to the typed Equals only for another TextRunStyleContainer; nulls and
            // other types return false.
            if (ReferenceEquals(this, obj)) return true;
            return obj is TextRunStyleContainer other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Starts from FontCacheIndex, then multiplies by 397 and XORs in each property;
                // unchecked lets the product wrap instead of throwing on overflow.
                var hashCode = FontCacheIndex;
                hashCode = (hashCode * 397) ^ (FontName != null ? FontName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ FontBold.GetHashCode();
                hashCode = (hashCode * 397) ^ FontItalic.GetHashCode();
                hashCode = (hashCode * 397) ^ ForeColor.GetHashCode();
                hashCode = (hashCode * 397) ^ BackColor.GetHashCode();
                hashCode = (hashCode * 397) ^ UnderlineType.GetHashCode();
                hashCode = (hashCode * 397) ^ StrikeoutType.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) Script;
                hashCode = (hashCode * 397) ^ AllCaps.GetHashCode();
                hashCode = (hashCode * 397) ^ SmallCaps.GetHashCode();
                hashCode = (hashCode * 397) ^ FontSize.GetHashCode();
                hashCode = (hashCode * 397) ^ Scale.GetHashCode();
                hashCode = (hashCode * 397) ^ Spacing.GetHashCode();
                hashCode = (hashCode * 397) ^ VerticalOffset.GetHashCode();
                hashCode = (hashCode * 397) ^ Hidden.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Delegates to the document's font cache to find the index for this combination of
        /// attributes.
        /// </summary>
        private static int CalculateFontIndex(MergedCharacterFormattingInfo formattingInfo, FontInfo fontInfo,
            DocumentModel documentModel)
        {
            return documentModel.FontCache.CalcFontIndex(formattingInfo.FontName, formattingInfo.DoubleFontSize,
                formattingInfo.FontBold, formattingInfo.FontItalic,
                formattingInfo.Script, fontInfo.Strikeout, fontInfo.Underline, fontInfo.TextRotation);
        }
    }
}
