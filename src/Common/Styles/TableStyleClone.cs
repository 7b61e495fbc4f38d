/*
 * Holds a table style in memory as one object that acts as a table style plus table, cell,
 * paragraph and character properties, so API code can configure it without a live document. Scalar
 * settings sit in auto-properties or private fields. All four property interfaces declare Reset
 * and two declare BackColor, hence the explicit per-interface members. Border sets and the
 * conditional-style holder are created with the style and kept for its lifetime. Conditional
 * styles inside that holder are created lazily, one per formatting condition, in a dictionary.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using UnderlineType = DevExpress.XtraRichEdit.API.Native.UnderlineType;
using StrikeoutType = DevExpress.XtraRichEdit.API.Native.StrikeoutType;
using ParagraphAlignment = DevExpress.XtraRichEdit.API.Native.ParagraphAlignment;
using ParagraphLineSpacing = DevExpress.XtraRichEdit.API.Native.ParagraphLineSpacing;
using ParagraphFirstLineIndent = DevExpress.XtraRichEdit.API.Native.ParagraphFirstLineIndent;
using TableStyle = DevExpress.XtraRichEdit.API.Native.TableStyle;
using TableCellBorders = DevExpress.XtraRichEdit.API.Native.TableCellBorders;
using TableRowAlignment = DevExpress.XtraRichEdit.API.Native.TableRowAlignment;
using TableLayoutType = DevExpress.XtraRichEdit.API.Native.TableLayoutType;

#endregion

namespace Common.Styles
{
    public sealed class TableStyleClone : TableStyle, TablePropertiesBase, TableCellPropertiesBase, CharacterPropertiesBase, ParagraphPropertiesBase
    {
        #region Table

        /// <summary>
        /// Each of the four explicit Reset members has an empty body, so calling Reset through any
        /// interface view keeps every stored value.
        /// </summary>
        void TablePropertiesBase.Reset()
        {
        }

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

        /// <summary>
        /// Paragraph background, kept apart from the character background behind
        /// CharacterPropertiesBase.BackColor and from CellBackgroundColor and TableBackgroundColor,
        /// so each of the four colors is read and written on its own.
        /// </summary>
        Color? ParagraphPropertiesBase.BackColor { get => _paragraphBackColor; set => _paragraphBackColor = value; }

        private Color? _paragraphBackColor;

        public bool? ContextualSpacing { get; set; }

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

        void ParagraphPropertiesBase.Reset()
        {
        }

        Color? CharacterPropertiesBase.BackColor { get => _backColor; set => _backColor = value; }

        private Color? _backColor;

        public Color? HighlightColor { get; set; }

        public bool? Hidden { get; set; }

        public LangInfo? Language { get; set; }

        public bool? NoProof { get; set; }

        public void Reset(TableCellPropertiesMask mask)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Cell and table properties share this object, so a single style instance carries both
        /// cell defaults and table-wide settings.
        /// </summary>
        public Color? CellBackgroundColor { get; set; }

        public TableCellVerticalAlignment? VerticalAlignment { get; set; }

        public bool? NoWrap { get; set; }

        public float? CellTopPadding { get; set; }

        public float? CellBottomPadding { get; set; }

        public float? CellLeftPadding { get; set; }

        public float? CellRightPadding { get; set; }

        public void Reset(TablePropertiesMask mask)
        {
            throw new NotImplementedException();
        }

        public float? TopPadding { get; set; }

        public float? BottomPadding { get; set; }

        public float? LeftPadding { get; set; }

        public float? RightPadding { get; set; }

        public float? TableCellSpacing { get; set; }

        public Color? TableBackgroundColor { get; set; }

        public TableRowAlignment? TableAlignment { get; set; }

        public TableLayoutType? TableLayout { get; set; }

        public bool? RightToLeftTableLayout { get; set; }

        void TableCellPropertiesBase.Reset()
        {
        }

        void CharacterPropertiesBase.Reset()
        {
        }

        #endregion

        #region CellSpacingStyle

        public string Name { get; set; }

        public bool IsDeleted { get; }

        public bool Primary { get; set; }

        public TableStyle Parent { get; set; }


        /// <summary>
        /// Get-only and created with the style, so the same instance is returned every time.
        /// Callers change borders by setting members of this object.
        /// </summary>
        public TableCellBorders TableCellBorders { get; } = new TableCellBordersClone();

        public TableBorders TableBorders { get; } = new TableBordersClone();

        /// <summary>
        /// Created without an Owner, so its Owner stays null unless something assigns it.
        /// </summary>
        public TableConditionalStyleProperties ConditionalStyleProperties { get; } = new TableConditionalStylePropertiesClone();

        #endregion
    }

    /// <summary>
    /// Holds four borders, each created once per instance and never replaced. Their properties
    /// start at default values.
    /// </summary>
    public sealed class TableCellBordersClone : TableCellBorders
    {
        public TableCellBorder Left { get; } = new TableCellBorderClone();

        public TableCellBorder Right { get; } = new TableCellBorderClone();

        public TableCellBorder Top { get; } = new TableCellBorderClone();

        public TableCellBorder Bottom { get; } = new TableCellBorderClone();
    }

    public sealed class TableCellBorderClone : TableCellBorder
    {
        /// <summary>
        /// Non-nullable, so an untouched border reports Color.Empty, zero thickness and the enum's
        /// default line style rather than "unset".
        /// </summary>
        public Color LineColor { get; set; }

        public float LineThickness { get; set; }

        public TableBorderLineStyle LineStyle { get; set; }
    }

    public sealed class TableBordersClone : TableBorders
    {
        /// <summary>
        /// Six independent border objects, including the inside horizontal and vertical ones. None
        /// shares state with TableCellBordersClone.
        /// </summary>
        public TableBorder Left { get; } = new TableBorderClone();

        public TableBorder Right { get; } = new TableBorderClone();

        public TableBorder Top { get; } = new TableBorderClone();

        public TableBorder Bottom { get; } = new TableBorderClone();

        public TableBorder InsideHorizontalBorder { get; } = new TableBorderClone();

        public TableBorder InsideVerticalBorder { get; } = new TableBorderClone();
    }

    public sealed class TableBorderClone : TableBorder
    {
        /// <summary>
        /// Same three settings as TableCellBorderClone, with the same defaults when not assigned.
        /// </summary>
        public Color LineColor { get; set; }

        public TableBorderLineStyle LineStyle { get; set; }

        public float LineThickness { get; set; }
    }

    public sealed class TableConditionalStylePropertiesClone : TableConditionalStyleProperties
    {
        /// <summary>
        /// Holds one conditional style per condition value. Keys compare as enum values, so a given
        /// condition maps to at most one style.
        /// </summary>
        private readonly IDictionary<ConditionalTableStyleFormattingTypes, TableConditionalStyle> _items = new Dictionary<ConditionalTableStyleFormattingTypes, TableConditionalStyle>();

        /// <summary>
        /// Get-or-create: the first call for a condition adds a new TableConditionalStyleClone, and
        /// later calls return that same object. Settings made on it therefore accumulate rather
        /// than start over.
        /// </summary>
        public TableConditionalStyle CreateConditionalStyle(ConditionalTableStyleFormattingTypes condition)
        {
            if (_items.TryGetValue(condition, out var tableCondStyle))  return tableCondStyle;

            tableCondStyle = new TableConditionalStyleClone();
            // Add cannot throw for a duplicate key here, since TryGetValue has just shown the key
            // is absent.
            _items.Add(condition, tableCondStyle);
            return tableCondStyle;
        }

        public TableStyle Owner { get; set; }

        /// <summary>
        /// Read-only lookup that never creates. A condition read before CreateConditionalStyle
        /// gives null, and afterwards the stored style.
        /// </summary>
        public TableConditionalStyle this[ConditionalTableStyleFormattingTypes condition] => _items.TryGetValue(condition, out var style) ? style : null;
    }

}
