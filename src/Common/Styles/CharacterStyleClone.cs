/*
 * Keeps a character style's settings in memory as a plain object that satisfies both the rich-edit
 * character style contract and the character-properties contract, so code expecting either can
 * read and write it without a document behind it. Every formatting value is an auto-property with
 * no validation or conversion. The nullable ones start as null and stay so until assigned. Nothing
 * links the instance to any document's style collection.
 */
#region Using Directives

using System;
using System.Drawing;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using UnderlineType = DevExpress.XtraRichEdit.API.Native.UnderlineType;
using StrikeoutType = DevExpress.XtraRichEdit.API.Native.StrikeoutType;
using ParagraphStyle = DevExpress.XtraRichEdit.API.Native.ParagraphStyle;

#endregion

namespace Common.Styles
{
    /// <summary>
    /// Sealed and without a constructor, so a new instance has every string and nullable property
    /// null, Primary false, and no Parent or LinkedStyle.
    /// </summary>
    public sealed class CharacterStyleClone : CharacterStyle, CharacterPropertiesBase
    {
        #region CharacterPropertiesBase

        public void Reset()
        {
        }

        public void Reset(CharacterPropertiesMask mask)
        {
            throw new NotImplementedException();
        }

        public void Assign(CharacterPropertiesBase source)
        {
            throw new NotImplementedException();
        }

        public string FontName { get; set; }

        public string FontNameAscii { get; set; }

        public string FontNameHighAnsi { get; set; }

        public string FontNameComplexScript { get; set; }

        public string FontNameEastAsia { get; set; }

        public ThemeFont? ThemeFontAscii { get; set; }

        public ThemeFont? ThemeFontHighAnsi { get; set; }

        public ThemeFont? ThemeFontComplexScript { get; set; }

        public ThemeFont? ThemeFontEastAsia { get; set; }

        public float? FontSize { get; set; }

        public bool? Bold { get; set; }

        public bool? Italic { get; set; }

        public bool? Superscript { get; set; }

        public bool? Subscript { get; set; }

        public bool? AllCaps { get; set; }

        public bool? SmallCaps { get; set; }

        public int? Spacing { get; set; }

        public float? KerningThreshold { get; set; }

        public int? Scale { get; set; }

        public float? Position { get; set; }

        public bool? SnapToGrid { get; set; }

        public UnderlineType? Underline { get; set; }

        public StrikeoutType? Strikeout { get; set; }

        public Color? UnderlineColor { get; set; }

        public Color? ForeColor { get; set; }

        public Color? BackColor { get; set; }

        public Color? HighlightColor { get; set; }

        public bool? Hidden { get; set; }

        public LangInfo? Language { get; set; }

        public bool? NoProof { get; set; }

        #endregion

        #region CharacterStyle

        public string Name { get; set; }

        public bool IsDeleted { get; }

        public bool Primary { get; set; }

        /// <summary>
        /// Parent and LinkedStyle hold references only. Nothing checks that they point at real
        /// styles, avoids cycles, or makes a linked paragraph style point back at this one.
        /// </summary>
        public CharacterStyle Parent { get; set; }
        public ParagraphStyle LinkedStyle { get; set; }

        #endregion
    }

}
