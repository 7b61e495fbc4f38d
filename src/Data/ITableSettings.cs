/*
 * Formatting options for generated tables, with change notification and ICloneable. They cover
 * blank rows and emphasis around totals, line styles and colours, header texts for each scale,
 * indentation and column widths, plus helpers that place the note column. Clone produces a new
 * object, while CopyDataFrom overwrites an existing one.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Data
{
    public interface ITableSettings : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// The four blank-row flags are independent, so the rows before and after subtotals and
        /// grand totals can each be on or off.
        /// </summary>
        bool BlankRowAfterGrandTotal { get; set; }
        bool BlankRowAfterSubtotal { get; set; }
        bool BlankRowBeforeGrandTotal { get; set; }
        bool BlankRowBeforeSubtotal { get; set; }

        TableHeaderCurrencyScaleEnum CurrencyScaleOption { get; set; }
        
        CurrencySymbolOrISOEnum CurrencySymbolOrISOOption { get; set; }

        bool GrandTotalIsBold { get; set; }

        bool GrandTotalIsItalics { get; set; }

        bool GrandTotalLineAbove { get; set; }

        QuickTableLineStyle GrandTotalLineStyle { get; set; }
        /// <summary>
        /// Color here is the WPF System.Windows.Media struct, so reading it gives a copy that must
        /// be assigned back for a change to take effect.
        /// </summary>
        Color HeaderColor { get; set; }

        QuickTableLineStyle HeaderLineStyle { get; set; }
        string HeaderTextAbsoluteString { get; set; }
        string HeaderTextHundredthOrPercentageString { get; set; }
        string HeaderTextMillionsString { get; set; }
        string HeaderTextNoteString { get; set; }
        string HeaderTextShortScaleBillionsString { get; set; }
        string HeaderTextShortScaleTrillionsString { get; set; }
        string HeaderTextThousandsString { get; set; }
        double Indentation { get; set; }
        double DecimalTabStopIndentation { get; set; }
        Color LineColour { get; set; }
        QuickTableLineSpan LineSpan { get; set; }

        NoteColumnPosition NoteColumnPosition { get; set; }
        double NumericColumnWidthInCm { get; set; }
        QuickTablePeriodLabelStyle PeriodLabelStyle { get; set; }
        bool SeparateRowsForCurrencyAndScale { get; set; }
        bool SubtotalLineAbove { get; set; }
        QuickTableLineStyle SubtotalLineStyle { get; set; }
        bool SubtotalIsBold { get; set; }
        bool SubtitalIsItalics { get; set; }
        bool UseCurrencyScaleHeader { get; set; }

        (int DescriptionCellIndex, int NoteCellIndex)
            GetDescriptionWithNoteColumnIndices(bool hasNoteColumn, int cellCount);

        /// <summary>
        /// Returns float while NumericColumnWidthInCm is double, so combining the two needs a
        /// conversion.
        /// </summary>
        float GetNoteColumnWidth();
        void CopyDataFrom(ITableSettings tableSettings);
    }
}
