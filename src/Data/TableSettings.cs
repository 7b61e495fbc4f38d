/*
 * Holds the layout and formatting options for a generated table: header texts per scale, note
 * column placement, indentation, colours, line styles, blank rows and total styling. Each stored
 * property's setter goes through the base SetValue under its own name for change notification. The
 * parameterless constructor fills in defaults, while the copy constructor and CopyDataFrom copy
 * matching properties from another ITableSettings with ValueInjecter. Clone maps this instance
 * into a new one. Two helpers turn the note column position into column indices and into a note
 * column width.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Common.ViewModelInfrastructure;
using Omu.ValueInjecter;

namespace Data
{
    using Properties;

    /// <summary>
    /// [Serializable] makes the private fields below the serialized state for formatters that
    /// honour this attribute.
    /// </summary>
    [Serializable]
    public class TableSettings : NotifyPropertyChanged, ITableSettings, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// GetNoteColumnWidth returns this width for every note position other than
        /// AfterDescription.
        /// </summary>
        private const float NoteColumnDefaultWidthInCm = 1.190625f;
        private string _headerTextNoteString;
        private string _headerTextHundredthOrPercentageString;
        private string _headerTextAbsoluteString;
        private string _headerTextThousandsString;
        private string _headerTextMillionsString;
        private string _headerTextShortScaleBillionsString;
        private string _headerTextShortScaleTrillionsString;
        private NoteColumnPosition _noteColumnPosition;
        private double _indentation;
        private double _decimalTabStopIndentation;
        private Color _headerColor;
        private QuickTablePeriodLabelStyle _periodLabelStyle;
        private bool _useCurrencyScaleHeader;
        private TableHeaderCurrencyScaleEnum _currencyScaleOption;
        private bool _separateRowsForCurrencyAndScale;
        private CurrencySymbolOrISOEnum _currencySymbolOrIsoOption;
        private bool _blankRowBeforeSubtotal;
        private bool _blankRowAfterSubtotal;
        private bool _blankRowBeforeGrandTotal;
        private bool _blankRowAfterGrandTotal;
        private Color _lineColour;
        private QuickTableLineSpan _lineSpan;
        private double _numericColumnWidthInCm;
        private QuickTableLineStyle _subtotalLineStyle;
        private bool _subtotalLineAbove;
        private bool _subtotalIsBold;
        private bool _subtitalIsItalics;
        private QuickTableLineStyle _grandTotalLineStyle;
        private bool _grandTotalLineAbove;
        private bool _grandTotalIsBold;
        private bool _grandTotalIsItalics;

        /// <summary>
        /// Assignments run in order and later ones win. SubtotalLineStyle is first set to Single
        /// and then to None, so its default is None, while GrandTotalLineStyle is set to Single
        /// twice.
        /// </summary>
        public TableSettings()
        {
            var converter = new ColorConverter();
            // The pattern check assigns HeaderColor only when the conversion result is a Color;
            // otherwise the colour keeps its default value.
            if (converter.ConvertFromInvariantString("#FF446EA2") is Color result)
            {
                HeaderColor = result;
            }
            LineColour = Colors.Black;
            NoteColumnPosition = NoteColumnPosition.AfterDescription;
            // Indentation also drives GetNoteColumnWidth when the note column follows the
            // description.
            Indentation = 0.75;
            // The float literal 0.13f widens to double, so the stored value is the float's nearest
            // double, not exactly 0.13.
            DecimalTabStopIndentation = 0.13f;
            LineSpan = QuickTableLineSpan.WholeTable;
            HeaderLineStyle = QuickTableLineStyle.Single;
            SubtotalLineStyle = QuickTableLineStyle.Single;
            GrandTotalLineStyle = QuickTableLineStyle.Single;
            PeriodLabelStyle = QuickTablePeriodLabelStyle.Year;
            SeparateRowsForCurrencyAndScale = false;
            // The chained assignment sets all four blank-row flags to true. Setters run from the
            // innermost target outward, so BlankRowAfterGrandTotal is set first and
            // BlankRowBeforeGrandTotal last.
            BlankRowBeforeGrandTotal = BlankRowBeforeSubtotal = BlankRowAfterSubtotal =
                BlankRowAfterGrandTotal = true;
            NumericColumnWidthInCm = 2.5;
            SubtotalLineStyle = QuickTableLineStyle.None;
            SubtotalLineAbove = true;
            SubtotalIsBold = true;
            UseCurrencyScaleHeader = true;
            CurrencyScaleOption = TableHeaderCurrencyScaleEnum.CurrencyAndScale;
            CurrencySymbolOrISOOption = CurrencySymbolOrISOEnum.Symbol;
            GrandTotalLineStyle = QuickTableLineStyle.Single;
            GrandTotalLineAbove = GrandTotalIsItalics = GrandTotalIsBold = true;
            // The note, absolute, millions, billions and trillions header texts come from
            // resources, while the percentage and thousands texts are literals.
            HeaderTextNoteString = Resources.TableSettingsHeaderTextNoteString;
            HeaderTextHundredthOrPercentageString = "%";
            HeaderTextAbsoluteString = Resources.TableSettingsHeaderTextAbsoluteString;
            HeaderTextThousandsString = "'000";
            HeaderTextMillionsString = Resources.TableSettingsHeaderTextMillionsString;
            HeaderTextShortScaleBillionsString = Resources.TableSettingsHeaderTextShortScaleBillions;
            HeaderTextShortScaleTrillionsString = Resources.TableSettingsHeaderTextShortScaleTrillions;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so any property not copied
        /// from toCopy keeps its type default rather than the defaults set above.
        /// </summary>
        public TableSettings(ITableSettings toCopy)
        {
            CopyDataFrom(toCopy);
        }

        /// <summary>
        /// HeaderLineStyle is an auto-property and does not go through SetValue, unlike the other
        /// stored properties.
        /// </summary>
        public QuickTableLineStyle HeaderLineStyle { get; set; }

        public string HeaderTextNoteString
        {
            get => _headerTextNoteString;
            set => SetValue(ref _headerTextNoteString, value, nameof(HeaderTextNoteString));
        }

        public string HeaderTextHundredthOrPercentageString
        {
            get => _headerTextHundredthOrPercentageString;
            set => SetValue(ref _headerTextHundredthOrPercentageString, value, nameof(HeaderTextHundredthOrPercentageString));
        }

        public string HeaderTextAbsoluteString
        {
            get => _headerTextAbsoluteString;
            set => SetValue(ref _headerTextAbsoluteString, value, nameof(HeaderTextAbsoluteString));
        }

        public string HeaderTextThousandsString
        {
            get => _headerTextThousandsString;
            set => SetValue(ref _headerTextThousandsString, value, nameof(HeaderTextThousandsString));
        }

        public string HeaderTextMillionsString
        {
            get => _headerTextMillionsString;
            set => SetValue(ref _headerTextMillionsString, value, nameof(HeaderTextMillionsString));
        }

        public string HeaderTextShortScaleBillionsString
        {
            get => _headerTextShortScaleBillionsString;
            set => SetValue(ref _headerTextShortScaleBillionsString, value, nameof(HeaderTextShortScaleBillionsString));
        }

        public string HeaderTextShortScaleTrillionsString
        {
            get => _headerTextShortScaleTrillionsString;
            set => SetValue(ref _headerTextShortScaleTrillionsString, value, nameof(HeaderTextShortScaleTrillionsString));
        }

        public NoteColumnPosition NoteColumnPosition
        {
            get => _noteColumnPosition;
            set => SetValue(ref _noteColumnPosition, value, nameof(NoteColumnPosition));
        }

        public double Indentation
        {
            get => _indentation;
            set => SetValue(ref _indentation, value, nameof(Indentation));
        }

        public double DecimalTabStopIndentation
        {
            get => _decimalTabStopIndentation;
            set => SetValue(ref _decimalTabStopIndentation, value, nameof(DecimalTabStopIndentation));
        }

        public Color HeaderColor
        {
            get => _headerColor;
            set => SetValue(ref _headerColor, value, nameof(HeaderColor));
        }

        public QuickTablePeriodLabelStyle PeriodLabelStyle
        {
            get => _periodLabelStyle;
            set => SetValue(ref _periodLabelStyle, value, nameof(PeriodLabelStyle));
        }

        public bool UseCurrencyScaleHeader
        {
            get => _useCurrencyScaleHeader;
            set => SetValue(ref _useCurrencyScaleHeader, value, nameof(UseCurrencyScaleHeader));
        }

        public TableHeaderCurrencyScaleEnum CurrencyScaleOption
        {
            get => _currencyScaleOption;
            set => SetValue(ref _currencyScaleOption, value, nameof(CurrencyScaleOption));
        }

        public bool SeparateRowsForCurrencyAndScale
        {
            get => _separateRowsForCurrencyAndScale;
            set => SetValue(ref _separateRowsForCurrencyAndScale, value, nameof(SeparateRowsForCurrencyAndScale));
        }

        public CurrencySymbolOrISOEnum CurrencySymbolOrISOOption
        {
            get => _currencySymbolOrIsoOption;
            set => SetValue(ref _currencySymbolOrIsoOption, value, nameof(CurrencySymbolOrISOOption));
        }

        public bool BlankRowBeforeSubtotal
        {
            get => _blankRowBeforeSubtotal;
            set => SetValue(ref _blankRowBeforeSubtotal, value, nameof(BlankRowBeforeSubtotal));
        }

        public bool BlankRowAfterSubtotal
        {
            get => _blankRowAfterSubtotal;
            set => SetValue(ref _blankRowAfterSubtotal, value, nameof(BlankRowAfterSubtotal));
        }

        public bool BlankRowBeforeGrandTotal
        {
            get => _blankRowBeforeGrandTotal;
            set => SetValue(ref _blankRowBeforeGrandTotal, value, nameof(BlankRowBeforeGrandTotal));
        }

        public bool BlankRowAfterGrandTotal
        {
            get => _blankRowAfterGrandTotal;
            set => SetValue(ref _blankRowAfterGrandTotal, value, nameof(BlankRowAfterGrandTotal));
        }

        public Color LineColour
        {
            get => _lineColour;
            set => SetValue(ref _lineColour, value, nameof(LineColour));
        }

        public QuickTableLineSpan LineSpan
        {
            get => _lineSpan;
            set => SetValue(ref _lineSpan, value, nameof(LineSpan));
        }

        public double NumericColumnWidthInCm
        {
            get => _numericColumnWidthInCm;
            set => SetValue(ref _numericColumnWidthInCm, value, nameof(NumericColumnWidthInCm));
        }

        public QuickTableLineStyle SubtotalLineStyle
        {
            get => _subtotalLineStyle;
            set => SetValue(ref _subtotalLineStyle, value, nameof(SubtotalLineStyle));
        }

        public bool SubtotalLineAbove
        {
            get => _subtotalLineAbove;
            set => SetValue(ref _subtotalLineAbove, value, nameof(SubtotalLineAbove));
        }

        public bool SubtotalIsBold
        {
            get => _subtotalIsBold;
            set => SetValue(ref _subtotalIsBold, value, nameof(SubtotalIsBold));
        }

        public bool SubtitalIsItalics
        {
            get => _subtitalIsItalics;
            set => SetValue(ref _subtitalIsItalics, value, nameof(SubtitalIsItalics));
        }

        public QuickTableLineStyle GrandTotalLineStyle
        {
            get => _grandTotalLineStyle;
            set => SetValue(ref _grandTotalLineStyle, value, nameof(GrandTotalLineStyle));
        }

        public bool GrandTotalLineAbove
        {
            get => _grandTotalLineAbove;
            set => SetValue(ref _grandTotalLineAbove, value, nameof(GrandTotalLineAbove));
        }

        public bool GrandTotalIsBold
        {
            get => _grandTotalIsBold;
            set => SetValue(ref _grandTotalIsBold, value, nameof(GrandTotalIsBold));
        }

        public bool GrandTotalIsItalics
        {
            get => _grandTotalIsItalics;
            set => SetValue(ref _grandTotalIsItalics, value, nameof(GrandTotalIsItalics));
        }

        /// <summary>
        /// Returns the pair of description and note column indices for a row of cellCount cells.
        /// Without a note column the note index is -1. Start puts the note first and the
        /// description second, End puts the note in the last cell (cellCount 5 gives (0, 4)), and
        /// AfterDescription gives (0, 1). Any other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        public (int, int) GetDescriptionWithNoteColumnIndices(bool hasNoteColumn, int cellCount)
        {
            if (!hasNoteColumn)
            {
                return (0, -1);
            }

            switch (NoteColumnPosition)
            {
                case NoteColumnPosition.Start:
                    return (1, 0);
                case NoteColumnPosition.End:
                    return (0, cellCount - 1);
                case NoteColumnPosition.AfterDescription:
                    return (0, 1);
                default:
                    throw new ArgumentOutOfRangeException($"Unknown note column position '{NoteColumnPosition}'");
            }
        }

        /// <summary>
        /// When the note column follows the description, the width scales with Indentation, so the
        /// default 0.75 gives 0.5625. Any other position uses the fixed constant.
        /// </summary>
        public float GetNoteColumnWidth()
        {
            return NoteColumnPosition == NoteColumnPosition.AfterDescription
                ? (float)(Indentation * 0.75)
                : NoteColumnDefaultWidthInCm;
        }

        public void CopyDataFrom(ITableSettings tableSettings)
        {
            // InjectFrom copies each property whose name and type match from the source onto this
            // instance through the property setters, so each copied value also passes through
            // SetValue where the setter uses it.
            this.InjectFrom(tableSettings);
        }

        /// <summary>
        /// Mapper.Map creates a new TableSettings and fills it from this one. The method is
        /// virtual, so a derived settings type can supply its own copy.
        /// </summary>
        public virtual object Clone()
        {
            return Mapper.Map<TableSettings>(this);
        }
    }
}
