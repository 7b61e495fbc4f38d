// Stands in for DevExpress RichEdit's style and formatting interfaces (DevExpress.XtraRichEdit.API.Native):
// the property sets that the parts read, compare and copy. Interfaces only, as in the real API.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum ParagraphAlignment { Left, Right, Center, Justify, Distribute, JustifyLow, JustifyMedium, JustifyHigh, ThaiDistribute }
    public enum UnderlineType { None, Single, Dotted, Dashed, DashDotted, DashDotDotted, Double, HeavyWave, LongDashed, ThickSingle, ThickDotted, ThickDashed, ThickDashDotted, ThickDashDotDotted, ThickLongDashed, DoubleWave, Wave, DashSmallGap }
    public enum StrikeoutType { None, Single, Double }
    public enum ParagraphLineSpacing { Single, Sesquialteral, Double, Multiple, Exactly, AtLeast }
    public enum ParagraphFirstLineIndent { None, Indented, Hanging }
    public enum ThemeFont { None, MajorEastAsia, MajorBidi, MajorAscii, MajorHighAnsi, MinorEastAsia, MinorBidi, MinorAscii, MinorHighAnsi }
    public enum TableCellVerticalAlignment { Top, Center, Bottom }
    public enum TableRowAlignment { Both, Center, Distribute, Left, NumTab, Right }
    public enum TableLayoutType { Fixed, Autofit }
    public enum TableBorderLineStyle { Nil = -1, None = 0, Single, Thick, Double, Dotted, Dashed, DotDash, DotDotDash, Triple, ThinThickSmallGap, ThickThinSmallGap, ThinThickThinSmallGap, ThinThickMediumGap, ThickThinMediumGap, ThinThickThinMediumGap, ThinThickLargeGap, ThickThinLargeGap, ThinThickThinLargeGap, Wave, DoubleWave, DashSmallGap, DashDotStroked, ThreeDEmboss, ThreeDEngrave, Outset, Inset, LargeGap }
    public enum WidthType { None, Auto, FiftiethsOfPercent, Fixed }

    public enum ConditionalTableStyleFormattingTypes
    {
        WholeTable = 4096,
        FirstRow = 2048,
        LastRow = 1024,
        FirstColumn = 512,
        LastColumn = 256,
        OddColumnBanding = 128,
        EvenColumnBanding = 64,
        OddRowBanding = 32,
        EvenRowBanding = 16,
        TopRightCell = 8,
        TopLeftCell = 4,
        BottomRightCell = 2,
        BottomLeftCell = 1
    }

    [System.Flags]
    public enum CharacterPropertiesMask { None = 0, All = -1 }

    [System.Flags]
    public enum ParagraphPropertiesMask { None = 0, All = -1 }

    [System.Flags]
    public enum TableCellPropertiesMask { None = 0, All = -1 }

    [System.Flags]
    public enum TablePropertiesMask { None = 0, All = -1 }

    public interface CharacterPropertiesBase
    {
        void Reset();
        string FontName { get; set; }
        string FontNameAscii { get; set; }
        string FontNameHighAnsi { get; set; }
        string FontNameComplexScript { get; set; }
        string FontNameEastAsia { get; set; }
        ThemeFont? ThemeFontAscii { get; set; }
        ThemeFont? ThemeFontHighAnsi { get; set; }
        ThemeFont? ThemeFontComplexScript { get; set; }
        ThemeFont? ThemeFontEastAsia { get; set; }
        float? FontSize { get; set; }
        bool? Bold { get; set; }
        bool? Italic { get; set; }
        bool? Superscript { get; set; }
        bool? Subscript { get; set; }
        bool? AllCaps { get; set; }
        bool? SmallCaps { get; set; }
        int? Spacing { get; set; }
        float? KerningThreshold { get; set; }
        int? Scale { get; set; }
        float? Position { get; set; }
        bool? SnapToGrid { get; set; }
        UnderlineType? Underline { get; set; }
        StrikeoutType? Strikeout { get; set; }
        Color? UnderlineColor { get; set; }
        Color? ForeColor { get; set; }
        Color? BackColor { get; set; }
        Color? HighlightColor { get; set; }
        bool? Hidden { get; set; }
        LangInfo? Language { get; set; }
        bool? NoProof { get; set; }
    }

    public interface CharacterProperties : CharacterPropertiesBase
    {
        string Style { get; set; }
    }

    public interface ParagraphPropertiesBase
    {
        void Reset();
        ParagraphAlignment? Alignment { get; set; }
        bool? RightToLeft { get; set; }
        float? LeftIndent { get; set; }
        float? RightIndent { get; set; }
        float? SpacingBefore { get; set; }
        float? SpacingAfter { get; set; }
        ParagraphLineSpacing? LineSpacingType { get; set; }
        float? LineSpacing { get; set; }
        float? LineSpacingMultiplier { get; set; }
        ParagraphFirstLineIndent? FirstLineIndentType { get; set; }
        float? FirstLineIndent { get; set; }
        bool? SuppressHyphenation { get; set; }
        bool? SuppressLineNumbers { get; set; }
        int? OutlineLevel { get; set; }
        bool? WidowOrphanControl { get; set; }
        bool? KeepWithNext { get; set; }
        bool? KeepLinesTogether { get; set; }
        bool? PageBreakBefore { get; set; }
        Color? BackColor { get; set; }
        bool? ContextualSpacing { get; set; }
    }

    public interface ParagraphPropertiesWithTabs : ParagraphPropertiesBase
    {
        TabInfoCollection BeginUpdateTabs(bool onlyOwnTabs);
        void EndUpdateTabs(TabInfoCollection tabs);
    }

    public interface ParagraphProperties : ParagraphPropertiesWithTabs
    {
        string Style { get; set; }
    }

    public interface TableCellPropertiesBase
    {
        void Reset();
        Color? CellBackgroundColor { get; set; }
        TableCellVerticalAlignment? VerticalAlignment { get; set; }
        bool? NoWrap { get; set; }
        float? CellTopPadding { get; set; }
        float? CellBottomPadding { get; set; }
        float? CellLeftPadding { get; set; }
        float? CellRightPadding { get; set; }
        TableCellBorders TableCellBorders { get; }
    }

    public interface TablePropertiesBase
    {
        void Reset();
        float? TopPadding { get; set; }
        float? BottomPadding { get; set; }
        float? LeftPadding { get; set; }
        float? RightPadding { get; set; }
        float? TableCellSpacing { get; set; }
        Color? TableBackgroundColor { get; set; }
        TableRowAlignment? TableAlignment { get; set; }
        TableLayoutType? TableLayout { get; set; }
        bool? RightToLeftTableLayout { get; set; }
        TableBorders TableBorders { get; }
    }

    public interface TableBorderBase
    {
        Color LineColor { get; set; }
        float LineThickness { get; set; }
        TableBorderLineStyle LineStyle { get; set; }
    }

    public interface TableBorder : TableBorderBase
    {
    }

    public interface TableCellBorder : TableBorderBase
    {
    }

    public interface TableBorders
    {
        TableBorder Left { get; }
        TableBorder Right { get; }
        TableBorder Top { get; }
        TableBorder Bottom { get; }
        TableBorder InsideHorizontalBorder { get; }
        TableBorder InsideVerticalBorder { get; }
    }

    public interface TableCellBorders
    {
        TableCellBorder Left { get; }
        TableCellBorder Right { get; }
        TableCellBorder Top { get; }
        TableCellBorder Bottom { get; }
    }

    public interface CharacterStyle : CharacterPropertiesBase
    {
        string Name { get; set; }
        bool IsDeleted { get; }
        bool Primary { get; set; }
        CharacterStyle Parent { get; set; }
        ParagraphStyle LinkedStyle { get; set; }
    }

    public interface ParagraphStyle : ParagraphPropertiesWithTabs, CharacterPropertiesBase
    {
        string Name { get; set; }
        bool IsDeleted { get; }
        bool Primary { get; set; }
        ParagraphStyle Parent { get; set; }
        ParagraphStyle NextStyle { get; set; }
        CharacterStyle LinkedStyle { get; set; }
        int NumberingListIndex { get; set; }
        int ListLevelIndex { get; set; }
    }

    public interface TableConditionalStyle : TablePropertiesBase, TableCellPropertiesBase, CharacterPropertiesBase, ParagraphPropertiesBase
    {
        TableCellBorders TableCellBorders { get; }
        TableBorders TableBorders { get; }
    }

    public interface TableConditionalStyleProperties
    {
        TableConditionalStyle CreateConditionalStyle(ConditionalTableStyleFormattingTypes condition);
        TableStyle Owner { get; }
        TableConditionalStyle this[ConditionalTableStyleFormattingTypes condition] { get; }
    }

    public interface TableStyle : TablePropertiesBase, TableCellPropertiesBase, CharacterPropertiesBase, ParagraphPropertiesBase
    {
        string Name { get; set; }
        bool IsDeleted { get; }
        bool Primary { get; set; }
        TableStyle Parent { get; set; }
        TableCellBorders TableCellBorders { get; }
        TableBorders TableBorders { get; }
        TableConditionalStyleProperties ConditionalStyleProperties { get; }
    }

    public enum TabAlignmentType { Left, Center, Right, Decimal }
    public enum TabLeaderType { None, Dots, MiddleDots, Hyphens, Underline, ThickLine, EqualSign }

    /// <summary>One tab stop.</summary>
    public class TabInfo
    {
        public float Position { get; set; }
        public TabAlignmentType Alignment { get; set; }
        public TabLeaderType Leader { get; set; }
        public bool Deleted { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>The tab stops of a paragraph or style; holds what is added.</summary>
    public class TabInfoCollection : List<TabInfo>
    {
    }

    public interface StyleCollectionBase<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int index] { get; }
        T this[string name] { get; }
        T CreateNew();
        void Add(T style);
        void Delete(T style);
    }

    public interface CharacterStyleCollection : StyleCollectionBase<CharacterStyle>
    {
    }

    public interface ParagraphStyleCollection : StyleCollectionBase<ParagraphStyle>
    {
    }

    public interface TableStyleCollection : StyleCollectionBase<TableStyle>
    {
    }
}
