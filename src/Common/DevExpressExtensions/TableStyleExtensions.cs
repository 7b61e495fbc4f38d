/*
 * Copies table styles property by property, either into a detached TableStyleClone or into a new
 * style created in a given document. CopyProperties sets Name and Primary, copies the conditional
 * styles for each formatting type, and then copies character, paragraph, table and cell
 * formatting. Table and cell formatting in turn copy their border objects one side at a time, down
 * to color, line style and thickness. Each nested object is filled in place on the destination
 * rather than replaced, so the destination's own border and conditional-style objects are reused.
 */
using Common.Styles;
using DevExpress.XtraRichEdit.API.Native;
using JetBrains.Annotations;

namespace Common.DevExpressExtensions;

[PublicAPI]
public static class TableStyleExtensions
{
    /// <summary>
    /// Copies the <paramref name="tableStyle"/> (even the document independent clone)
    /// into another <see cref="TableStyleClone"/> (document independent clone).
    /// <br/>It's the only way to obtain an independent representation of <see cref="DevExpress.XtraRichEdit.API.Native.TableStyle"/>.
    /// </summary>
    public static TableStyleClone ToTableStyleClone(this TableStyle tableStyle)
    {
        TableStyleClone tableStyleClone = new TableStyleClone();
        ((TableStyle)tableStyleClone).CopyProperties(tableStyle);
        return tableStyleClone;
    }

    /// <summary>
    /// Create a deep copy of a table style.
    /// </summary>
    public static TableStyle Clone(this TableStyle tableStyle, Document document)
    {
        // The new style comes from the target document's TableStyles, so the copy belongs to that
        // document whatever document the source comes from.
        TableStyle newStyle = document.TableStyles.CreateNew();
        newStyle.CopyProperties(tableStyle);
        return newStyle;
    }

    /// <summary>
    /// Create a deep copy the <paramref name="sourceTableStyle"/> style.
    /// </summary>
    public static void CopyProperties(this TableStyle destTableStyle, TableStyle sourceTableStyle)
    {
        // Name is copied unchanged, so in Clone the new style carries the same name as its source.
        destTableStyle.Name = sourceTableStyle.Name;
        destTableStyle.Primary = sourceTableStyle.Primary;

        // Conditional styles are copied before the formatting groups of the whole style.
        Copy(destTableStyle.ConditionalStyleProperties, sourceTableStyle.ConditionalStyleProperties);

        destTableStyle.CopyCharacterProperties(sourceTableStyle);
        destTableStyle.CopyParagraphProperties(sourceTableStyle);
        destTableStyle.CopyTableProperties(sourceTableStyle);
        
        destTableStyle.CopyTableCellProperties(sourceTableStyle);
    }

    /// <summary>
    /// Create a deep copy of a template ConditionalStyleProperties style.
    /// </summary>
    public static void Copy(this TableConditionalStyleProperties destStyleProperties, TableConditionalStyleProperties sourceStyleProperties)
    {
        // Thirteen formatting types are copied one by one; a type the source lacks is skipped, and
        // the destination's entry for that type stays as it was.
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.BottomLeftCell);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.BottomRightCell);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.EvenColumnBanding);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.EvenRowBanding);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.FirstColumn);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.FirstRow);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.LastColumn);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.LastRow);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.OddColumnBanding);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.OddRowBanding);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.TopLeftCell);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.TopRightCell);
        destStyleProperties.Copy(sourceStyleProperties, ConditionalTableStyleFormattingTypes.WholeTable);
    }

    /// <summary>
    /// Create a deep copy of a template ConditionalStyleProperties style.
    /// </summary>
    public static void Copy(this TableConditionalStyleProperties destStyleProperties, TableConditionalStyleProperties sourceStyleProperties, ConditionalTableStyleFormattingTypes conditionalTableStyleFormattingTypes)
    {
        // A null entry means the source has no conditional style for this type, and nothing is
        // created on the destination.
        TableConditionalStyle sourceTableConditionalStyle = sourceStyleProperties[conditionalTableStyleFormattingTypes];
        if (sourceTableConditionalStyle == null)
            return;
        // The destination entry is made with CreateConditionalStyle and then filled with all four
        // formatting groups.
        destStyleProperties.CreateConditionalStyle(conditionalTableStyleFormattingTypes).CopyProperties(sourceTableConditionalStyle);
    }

    /// <summary>
    /// Create a deep copy of a template ConditionalStyleProperties style.
    /// </summary>
    public static void CopyProperties(this TableConditionalStyle desTableConditionalStyle, TableConditionalStyle sourceConditionalTableStyle)
    {
        // Copies the same formatting groups as a whole style, without the name, primary flag or
        // nested conditional styles.
        desTableConditionalStyle.CopyCharacterProperties(sourceConditionalTableStyle);
        desTableConditionalStyle.CopyParagraphProperties(sourceConditionalTableStyle);
        desTableConditionalStyle.CopyTableProperties(sourceConditionalTableStyle);
        desTableConditionalStyle.CopyTableCellProperties(sourceConditionalTableStyle);
    }

    /// <summary>
    /// Create a deep copy of a TablePropertiesBase style.
    /// </summary>
    public static void CopyTableProperties(this TablePropertiesBase destTableProperties, TablePropertiesBase sourceTableProperties)
    {
        // Plain values are assigned directly; TableBorders is filled in place through its own
        // CopyProperties overload.
        destTableProperties.BottomPadding = sourceTableProperties.BottomPadding;
        destTableProperties.LeftPadding = sourceTableProperties.LeftPadding;
        destTableProperties.RightPadding = sourceTableProperties.RightPadding;
        destTableProperties.RightToLeftTableLayout = sourceTableProperties.RightToLeftTableLayout;
        destTableProperties.TableAlignment = sourceTableProperties.TableAlignment;
        destTableProperties.TableBackgroundColor = sourceTableProperties.TableBackgroundColor;
        destTableProperties.TableBorders.CopyProperties(sourceTableProperties.TableBorders);
        destTableProperties.TableCellSpacing = sourceTableProperties.TableCellSpacing;
        destTableProperties.TableLayout = sourceTableProperties.TableLayout;
        destTableProperties.TopPadding = sourceTableProperties.TopPadding;
    }

    /// <summary>
    /// Create a deep copy of a TableBorders.
    /// </summary>
    public static void CopyProperties(this TableBorders destTableBorders, TableBorders sourceTableBorders)
    {
        // All six table borders are copied, including the inside horizontal and vertical lines
        // between cells.
        destTableBorders.Left.CopyProperties(sourceTableBorders.Left);
        destTableBorders.Top.CopyProperties(sourceTableBorders.Top);
        destTableBorders.Right.CopyProperties(sourceTableBorders.Right);
        destTableBorders.Bottom.CopyProperties(sourceTableBorders.Bottom);
        destTableBorders.InsideHorizontalBorder.CopyProperties(sourceTableBorders.InsideHorizontalBorder);
        destTableBorders.InsideVerticalBorder.CopyProperties(sourceTableBorders.InsideVerticalBorder);
    }

    /// <summary>
    /// Create a deep copy of a TableBorder style.
    /// </summary>
    public static void CopyProperties(this TableBorder destTableBorder, TableBorder sourceTableBorder)
    {
        // Each border carries three values (color, line style and thickness), and a lineless style
        // is copied like any other.
        destTableBorder.LineColor = sourceTableBorder.LineColor;
        destTableBorder.LineStyle = sourceTableBorder.LineStyle;
        destTableBorder.LineThickness = sourceTableBorder.LineThickness;
    }

    /// <summary>
    /// Create a deep copy of a TableCellPropertiesBase.
    /// </summary>
    public static void CopyTableCellProperties(this TableCellPropertiesBase destTableCellProperties, TableCellPropertiesBase sourceTableCellProperties)
    {
        // Cell background, the four cell paddings, NoWrap and vertical alignment are assigned, and
        // the cell borders are copied side by side.
        destTableCellProperties.CellBackgroundColor = sourceTableCellProperties.CellBackgroundColor;
        destTableCellProperties.CellBottomPadding = sourceTableCellProperties.CellBottomPadding;
        destTableCellProperties.CellLeftPadding = sourceTableCellProperties.CellLeftPadding;
        destTableCellProperties.CellRightPadding = sourceTableCellProperties.CellRightPadding;
        destTableCellProperties.CellTopPadding = sourceTableCellProperties.CellTopPadding;
        destTableCellProperties.NoWrap = sourceTableCellProperties.NoWrap;
        destTableCellProperties.TableCellBorders.CopyProperties(sourceTableCellProperties.TableCellBorders);
        destTableCellProperties.VerticalAlignment = sourceTableCellProperties.VerticalAlignment;
    }

    /// <summary>
    /// Create a deep copy of a TableCellBorders.
    /// </summary>
    public static void CopyProperties(this TableCellBorders destTableCellBorders, TableCellBorders sourceTableCellBorders)
    {
        // Cell borders have only the four outer sides and no inside borders.
        destTableCellBorders.Top.CopyProperties(sourceTableCellBorders.Top);
        destTableCellBorders.Left.CopyProperties(sourceTableCellBorders.Left);
        destTableCellBorders.Right.CopyProperties(sourceTableCellBorders.Right);
        destTableCellBorders.Bottom.CopyProperties(sourceTableCellBorders.Bottom);
    }

    /// <summary>
    /// Create a deep copy of a TableCellBorder style.
    /// </summary>
    public static void CopyProperties(this TableCellBorder destTableCellBorder, TableCellBorder sourceTableCellBorder)
    {
        // Copies the same three values as a table border, for one side of a cell.
        destTableCellBorder.LineColor = sourceTableCellBorder.LineColor;
        destTableCellBorder.LineStyle = sourceTableCellBorder.LineStyle;
        destTableCellBorder.LineThickness = sourceTableCellBorder.LineThickness;
    }
}
