/*
 * Keeps a paragraph style's settings in memory as a standalone object usable wherever the
 * rich-edit API asks for a paragraph style, paragraph properties with tabs, or character
 * properties. Values are only stored and returned, never checked or applied to a document. Both
 * property interfaces declare Reset and BackColor, so those members are implemented once per
 * interface, and a caller's BackColor depends on the interface it reads through. Tabs are handed
 * out as one kept collection rather than copied.
 */
#region Using Directives

using System;
using System.Drawing;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using UnderlineType = DevExpress.XtraRichEdit.API.Native.UnderlineType;
using StrikeoutType = DevExpress.XtraRichEdit.API.Native.StrikeoutType;
using ParagraphStyle = DevExpress.XtraRichEdit.API.Native.ParagraphStyle;
using ParagraphAlignment = DevExpress.XtraRichEdit.API.Native.ParagraphAlignment;
using ParagraphLineSpacing = DevExpress.XtraRichEdit.API.Native.ParagraphLineSpacing;
using ParagraphFirstLineIndent = DevExpress.XtraRichEdit.API.Native.ParagraphFirstLineIndent;

#endregion

namespace Common.Styles
{
    public sealed class ParagraphStyleClone : ParagraphStyle, ParagraphPropertiesWithTabs, ParagraphPropertiesBase, CharacterPropertiesBase
    {
        #region ParagraphPropertiesWithTabs

        /// <summary>
        /// Reached only through a ParagraphPropertiesBase reference, because
        /// CharacterPropertiesBase declares its own Reset. The body is empty, so no property
        /// changes.
        /// </summary>
        void ParagraphPropertiesBase.Reset()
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

        /// <summary>
        /// Explicit because ParagraphPropertiesBase also declares BackColor. The two are backed by
        /// separate fields, so setting the character background leaves the paragraph background
        /// untouched, and the class exposes no public BackColor.
        /// </summary>
        Color? CharacterPropertiesBase.BackColor { get => _characterBackColor; set => _characterBackColor = value; }

        private Color? _characterBackColor;

        public Color? HighlightColor { get; set; }

        public bool? Hidden { get; set; }

        public LangInfo? Language { get; set; }

        public bool? NoProof { get; set; }

        public void Reset(ParagraphPropertiesMask mask)
        {
            throw new NotImplementedException();
        }

        public void Assign(ParagraphPropertiesBase source)
        {
            throw new NotImplementedException();
        }

        public ParagraphAlignment? Alignment { get; set; }

        public bool? RightToLeft { get; set; }

        public float? LeftIndent { get; set; }

        public float? RightIndent { get; set; }

        public float? SpacingBefore { get; set; }

        public float? SpacingAfter { get; set; }

        public ParagraphLineSpacing? LineSpacingType { get; set; }

        public float? LineSpacing { get; set; }

        public float? LineSpacingMultiplier { get; set; }

        public ParagraphFirstLineIndent? FirstLineIndentType { get; set; }

        public float? FirstLineIndent { get; set; }

        public bool? SuppressHyphenation { get; set; }

        public bool? SuppressLineNumbers { get; set; }

        public int? OutlineLevel { get; set; }

        public bool? WidowOrphanControl { get; set; }

        public bool? KeepWithNext { get; set; }

        public bool? KeepLinesTogether { get; set; }

        public bool? PageBreakBefore { get; set; }

        void CharacterPropertiesBase.Reset()
        {
        }

        /// <summary>
        /// Paragraph-side background, stored apart from _characterBackColor. For example, assigning
        /// Color.Red through ParagraphPropertiesBase and then reading through
        /// CharacterPropertiesBase still yields null.
        /// </summary>
        Color? ParagraphPropertiesBase.BackColor { get => _backColor; set => _backColor = value; }

        private Color? _backColor;

        public bool? ContextualSpacing { get; set; }

        /// <summary>
        /// Returns the same instance created with the object, whatever onlyOwnTabs says. Edits the
        /// caller makes to it are therefore already stored, and nothing needs copying back.
        /// </summary>
        public TabInfoCollection BeginUpdateTabs(bool onlyOwnTabs)
        {
            return _tabInfoCollection;
        }

        /// <summary>
        /// Stores nothing, so a collection passed in that is not the one from BeginUpdateTabs is
        /// dropped.
        /// </summary>
        public void EndUpdateTabs(TabInfoCollection tabs)
        {
        }

        private readonly TabInfoCollection _tabInfoCollection = new TabInfoCollection();

        #endregion

        #region ParagraphStyle

        public string Name { get; set; }

        public bool IsDeleted { get; }

        public bool Primary { get; set; }

        public ParagraphStyle Parent { get; set; }
        public ParagraphStyle NextStyle { get; set; }
        public CharacterStyle LinkedStyle { get; set; }
        /// <summary>
        /// These are plain ints, not nullable, so an unassigned style reports 0 for both list
        /// indices rather than no value.
        /// </summary>
        public int NumberingListIndex { get; set; }
        public int ListLevelIndex { get; set; }

        #endregion
    }

}
