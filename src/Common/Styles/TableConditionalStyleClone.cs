/*
 * Holds a full set of paragraph, character, table and cell formatting values for a table
 * conditional style as plain settable properties. Each value is stored as given, with no checks or
 * defaults. Interfaces that share a member name are implemented explicitly. BackColor keeps
 * separate fields for paragraphs and characters, and each interface gets its own Reset.
 */
using System.Drawing;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using UnderlineType = DevExpress.XtraRichEdit.API.Native.UnderlineType;
using StrikeoutType = DevExpress.XtraRichEdit.API.Native.StrikeoutType;
using ParagraphAlignment = DevExpress.XtraRichEdit.API.Native.ParagraphAlignment;
using ParagraphLineSpacing = DevExpress.XtraRichEdit.API.Native.ParagraphLineSpacing;
using ParagraphFirstLineIndent = DevExpress.XtraRichEdit.API.Native.ParagraphFirstLineIndent;
using TableCellBorders = DevExpress.XtraRichEdit.API.Native.TableCellBorders;
using TableRowAlignment = DevExpress.XtraRichEdit.API.Native.TableRowAlignment;
using TableLayoutType = DevExpress.XtraRichEdit.API.Native.TableLayoutType;

namespace Common.Styles
{
    public sealed class TableConditionalStyleClone : TableConditionalStyle
    {
        /// <summary>
        /// Back color for the character properties interface. The paragraph interface uses
        /// _paragraphBackColor instead.
        /// </summary>
        private Color? _backColor;

        /// <summary>
        /// Explicit Reset for the table properties interface. Its body is empty, so calling it
        /// leaves every stored value unchanged.
        /// </summary>
        void TablePropertiesBase.Reset()
        {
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
        /// Kept apart from _backColor so that paragraph and character back colors can hold
        /// different values.
        /// </summary>
        private Color? _paragraphBackColor;

        /// <summary>
        /// Explicit so it does not clash with CharacterPropertiesBase.BackColor. It is reachable
        /// only through a ParagraphPropertiesBase reference.
        /// </summary>
        Color? ParagraphPropertiesBase.BackColor
        {
            get => _paragraphBackColor;
            set => _paragraphBackColor = value;
        }
        public bool? ContextualSpacing { get; set; }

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
        /// Empty like the other explicit Reset members, so stored paragraph values stay as they
        /// are.
        /// </summary>
        void ParagraphPropertiesBase.Reset()
        {
        }

        /// <summary>
        /// Reachable only through a CharacterPropertiesBase reference. For example, setting it to
        /// Red leaves the paragraph back color as it was.
        /// </summary>
        Color? CharacterPropertiesBase.BackColor
        {
            get => _backColor;
            set => _backColor = value;
        }

        public Color? HighlightColor { get; set; }

        public bool? Hidden { get; set; }

        public LangInfo? Language { get; set; }

        public bool? NoProof { get; set; }

        /// <summary>
        /// Cell background is stored on its own, independent of TableBackgroundColor and of both
        /// BackColor values.
        /// </summary>
        public Color? CellBackgroundColor { get; set; }

        public TableCellVerticalAlignment? VerticalAlignment { get; set; }

        public bool? NoWrap { get; set; }

        /// <summary>
        /// The four cell paddings and the plain TopPadding to RightPadding group are separate
        /// properties, with no link between their values.
        /// </summary>
        public float? CellTopPadding { get; set; }

        public float? CellBottomPadding { get; set; }

        public float? CellLeftPadding { get; set; }

        public float? CellRightPadding { get; set; }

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

        /// <summary>
        /// Created once per instance as a TableCellBordersClone. There is no setter, so the
        /// reference stays the same for the object's lifetime.
        /// </summary>
        public TableCellBorders TableCellBorders { get; } =
            new TableCellBordersClone();

        /// <summary>
        /// As with TableCellBorders, there is one TableBordersClone per instance, fixed for its
        /// lifetime.
        /// </summary>
        public TableBorders TableBorders { get; } =
            new TableBordersClone();
    }
}
