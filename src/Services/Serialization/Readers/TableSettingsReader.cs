using Common.Helpers;
using Data;
using Data.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using Services.Serialization.Properties;

namespace Services.Serialization.Readers
{
    /// <summary>
    /// Fills document.TableSettings from one TableSettings element. Older keys are required and
    /// throw when missing, while newer ones fall back to defaults.
    /// </summary>
    internal sealed class TableSettingsReader : RatDocumentReaderBase
    {
        /// <summary>
        /// Used when Indentation is absent.
        /// </summary>
        private const float DefaultIndentation = 0.75f;

        /// <summary>
        /// Writes into document.TableSettings in place, so a null TableSettings makes the first
        /// setter that touches it throw NullReferenceException, and values assigned before a later
        /// throw remain assigned.
        /// </summary>
        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            // Each setter reads its own child element by name, so the order here only matters if a
            // setter throws: settings after that point stay unset.
            var element = ReadElement(xmlReader);
            // A missing HeaderColor or LineColour surfaces as NullReferenceException, while the
            // other required keys fail with an InvalidOperationException from GetElement that
            // names the key and its parent.
            SetHeaderColor(document, element);
            SetPeriodLabelStyle(document, element);
            SetBlankRowBeforeSubtotal(document, element);
            SetBlankRowAfterSubtotal(document, element);
            SetBlankRowBeforeGrandTotal(document, element);
            SetBlankRowAfterGrandTotal(document, element);
            SetLineColour(document, element);
            SetLineSpan(document, element);
            // NumericColumnWidthInCm is the only required numeric key; the other two numbers,
            // Indentation and DecimalTabStopIndentation, default when absent.
            SetNumericColumnWidthInCm(document, element);
            SetHeaderLineStyle(document, element);
            SetSubtotalLineStyle(document, element);
            SetSubtotalLineAbove(document, element);
            SetSubtotalIsBold(document, element);
            SetSubtotalIsItalics(document, element);
            SetGrandTotalLineAbove(document, element);
            SetGrandTotalIsBold(document, element);
            SetGrandTotalIsItalics(document, element);
            SetGrandTotalLineStyle(document, element);
            // From this call to the end, every setter tolerates an absent element, but a present
            // element with unparsable text still throws.
            SetNoteColumnPosition(document, element);
            SetIndentation(document, element);
            SetCurrencyScaleOption(document, element);
            SetCurrencySymbolOrIsoOption(document, element);
            SetUseCurrencyScaleHeader(document, element);
            SetSeparateRowsForCurrencyAndScale(document, element);
            SetHeaderTextNoteString(document, element);
            SetHeaderTextHundredthOrPercentageString(document, element);
            SetHeaderTextAbsoluteString(document, element);
            SetHeaderTextThousandsString(document, element);
            SetHeaderTextMillionsString(document, element);
            SetHeaderTextShorScaleBillionsString(document, element);
            SetHeaderTextShortScaleTrillions(document, element);
            SetDecimalTabStopIndentation(document, element);
        }

        /// <summary>
        /// Takes XContainer because it reads the child with Element directly instead of GetElement,
        /// which needs an XElement.
        /// </summary>
        private static void SetHeaderColor(IRatDocument document, XContainer tableSettingsElement)
        {
            // HeaderColor is required: a missing element throws NullReferenceException inside
            // GetColor.
            var colour = GetColor(tableSettingsElement.Element("HeaderColor"));

            document.TableSettings.HeaderColor = colour;
        }

        private static void SetPeriodLabelStyle(IRatDocument document, XElement tableSettingsElement)
        {
            // For example, a parent named TableSettings without this child fails with "Can't find
            // PeriodLabelStyle element for TableSettings".
            var element = GetElement(tableSettingsElement, "PeriodLabelStyle");

            // Required; GetElement throws InvalidOperationException when it is missing.
            document.TableSettings.PeriodLabelStyle = EnumHelper.ToEnum<QuickTablePeriodLabelStyle>(element.Value);
        }

        private static void SetBlankRowBeforeSubtotal(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "BlankRowBeforeSubtotal");

            // Convert.ToBoolean accepts only "True" or "False" (any case), and any other text
            // throws FormatException.
            document.TableSettings.BlankRowBeforeSubtotal = Convert.ToBoolean(element.Value);
        }

        private static void SetBlankRowAfterSubtotal(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "BlankRowAfterSubtotal");

            // An empty element throws FormatException as well, because Convert.ToBoolean rejects
            // empty text; it is not read as false.
            document.TableSettings.BlankRowAfterSubtotal = Convert.ToBoolean(element.Value);
        }

        private static void SetBlankRowBeforeGrandTotal(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "BlankRowBeforeGrandTotal");

            document.TableSettings.BlankRowBeforeGrandTotal = Convert.ToBoolean(element.Value);
        }

        private static void SetBlankRowAfterGrandTotal(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "BlankRowAfterGrandTotal");

            document.TableSettings.BlankRowAfterGrandTotal = Convert.ToBoolean(element.Value);
        }

        private static void SetLineColour(IRatDocument document, XContainer tableSettingsElement)
        {
            // LineColour is required in the same way as HeaderColor: when it is absent,
            // NullReferenceException is thrown as GetColor reads Value.
            var colour = GetColor(tableSettingsElement.Element("LineColour"));

            document.TableSettings.LineColour = colour;
        }

        private static void SetLineSpan(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "LineSpan");

            // Required through GetElement; no default is applied when LineSpan is missing.
            document.TableSettings.LineSpan = EnumHelper.ToEnum<QuickTableLineSpan>(element.Value);
        }

        private static void SetNumericColumnWidthInCm(IRatDocument document, XElement tableSettingsElement)
        {
            // No range check follows, so zero or negative widths are stored as given; text such as
            // "abc" throws FormatException.
            var element = GetElement(tableSettingsElement, "NumericColumnWidthInCm");

            // Parsed with the invariant culture, so a decimal comma such as "2,5" is not read as
            // 2.5.
            document.TableSettings.NumericColumnWidthInCm = Convert.ToDouble(element.Value, CultureInfo.InvariantCulture);
        }

        private static void SetHeaderLineStyle(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "HeaderLineStyle");

            // HeaderLineStyle, SubtotalLineStyle and GrandTotalLineStyle share the
            // QuickTableLineStyle enum, but each is read from its own required key.
            document.TableSettings.HeaderLineStyle = EnumHelper.ToEnum<QuickTableLineStyle>(element.Value);
        }

        private static void SetSubtotalLineStyle(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "SubtotalLineStyle");

            document.TableSettings.SubtotalLineStyle = EnumHelper.ToEnum<QuickTableLineStyle>(element.Value);
        }

        private static void SetSubtotalLineAbove(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "SubtotalLineAbove");

            // Required like the blank-row flags; a missing element throws
            // InvalidOperationException rather than defaulting to false.
            document.TableSettings.SubtotalLineAbove = Convert.ToBoolean(element.Value);
        }

        private static void SetSubtotalIsBold(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "SubtotalIsBold");

            document.TableSettings.SubtotalIsBold = Convert.ToBoolean(element.Value);
        }

        private static void SetSubtotalIsItalics(IRatDocument document, XElement tableSettingsElement)
        {
            // The element name is spelled SubtitalIsItalics and must match the saved file exactly.
            var element = GetElement(tableSettingsElement, "SubtitalIsItalics");

            // The property on TableSettings carries the same SubtitalIsItalics spelling as the XML
            // key.
            document.TableSettings.SubtitalIsItalics = Convert.ToBoolean(element.Value);
        }

        private static void SetGrandTotalLineAbove(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "GrandTotalLineAbove");

            document.TableSettings.GrandTotalLineAbove = Convert.ToBoolean(element.Value);
        }

        private static void SetGrandTotalIsBold(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "GrandTotalIsBold");

            document.TableSettings.GrandTotalIsBold = Convert.ToBoolean(element.Value);
        }

        private static void SetGrandTotalIsItalics(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "GrandTotalIsItalics");

            // Unlike SubtitalIsItalics above, the grand-total italics key is spelled normally.
            document.TableSettings.GrandTotalIsItalics = Convert.ToBoolean(element.Value);
        }

        private static void SetGrandTotalLineStyle(IRatDocument document, XElement tableSettingsElement)
        {
            var element = GetElement(tableSettingsElement, "GrandTotalLineStyle");

            document.TableSettings.GrandTotalLineStyle = EnumHelper.ToEnum<QuickTableLineStyle>(element.Value);
        }

        private static void SetNoteColumnPosition(IRatDocument document, XContainer tableSettingsElement)
        {
            // The description comparison uses string equality, so text that differs only in case
            // or by surrounding whitespace matches nothing and First throws
            // InvalidOperationException.
            var element = tableSettingsElement.Element("NoteColumnPosition");

            // The file stores the enum description, not its name. Absent means End, and text
            // matching no description makes First throw.
            document.TableSettings.NoteColumnPosition = element == null
                    ? NoteColumnPosition.End
                    : EnumHelper.AsList<NoteColumnPosition>().First(x => x.GetDescription() == element.Value);
        }

        private static void SetIndentation(IRatDocument document, XContainer tableSettingsElement)
        {
            var element = tableSettingsElement.Element("Indentation");

            // Invariant culture parsing; for example "1.5" gives 1.5. A missing element gives
            // 0.75.
            document.TableSettings.Indentation = element == null
                ? DefaultIndentation
                : Convert.ToDouble(element.Value, CultureInfo.InvariantCulture);
        }

        private static void SetCurrencyScaleOption(IRatDocument document, XContainer tableSettingsElement)
        {
            // Only absence selects the default; a present element, even an empty one, is always
            // handed to EnumHelper.ToEnum.
            var element = tableSettingsElement.Element("CurrencyScaleOption");

            // Defaults to Scale when the element is missing.
            document.TableSettings.CurrencyScaleOption = element != null
                ? EnumHelper.ToEnum<TableHeaderCurrencyScaleEnum>(element.Value)
                : TableHeaderCurrencyScaleEnum.Scale;
        }

        private static void SetCurrencySymbolOrIsoOption(IRatDocument document, XContainer tableSettingsElement)
        {
            // The key spells ISO in capitals, and XML names match case-sensitively, so a file
            // using CurrencySymbolOrIsoOption falls back to ISO.
            var element = tableSettingsElement.Element("CurrencySymbolOrISOOption");

            // Defaults to ISO when the element is missing.
            document.TableSettings.CurrencySymbolOrISOOption = element != null
                ? EnumHelper.ToEnum<CurrencySymbolOrISOEnum>(element.Value)
                : CurrencySymbolOrISOEnum.ISO;
        }

        private static void SetUseCurrencyScaleHeader(IRatDocument document, XContainer tableSettingsElement)
        {
            // For example, an absent element gives true without calling Convert.ToBoolean, "false"
            // gives false, and "yes" throws FormatException.
            var element = tableSettingsElement.Element("UseCurrencyScaleHeader");

            // A missing element means true, so the header is used unless the file says otherwise.
            document.TableSettings.UseCurrencyScaleHeader = element == null || Convert.ToBoolean(element.Value);
        }

        private static void SetSeparateRowsForCurrencyAndScale(IRatDocument document, XContainer tableSettingsElement)
        {
            // The && short-circuits, so an absent element never reaches Convert.ToBoolean; "TRUE"
            // gives true and an empty element throws FormatException.
            var element = tableSettingsElement.Element("SeparateRowsForCurrencyAndScale");

            // A missing element means false, unlike UseCurrencyScaleHeader above.
            document.TableSettings.SeparateRowsForCurrencyAndScale = element != null && Convert.ToBoolean(element.Value);
        }

        private static void SetHeaderTextNoteString(IRatDocument document, XContainer tableSettingsElement)
        {
            var element = tableSettingsElement.Element("HeaderTextNoteString");

            // Only a missing element takes the resource default; an empty element yields an empty
            // string.
            document.TableSettings.HeaderTextNoteString = element?.Value ?? Resources.TableSettingsHeaderTextNoteString;
        }

        private static void SetHeaderTextHundredthOrPercentageString(IRatDocument document, XContainer tableSettingsElement)
        {
            // A present element is used verbatim, whitespace included; nothing here trims it
            // before storing.
            var element = tableSettingsElement.Element("HeaderTextHundredthOrPercentageString");

            // The default symbol is a literal and is not read from resources like the other header
            // texts.
            document.TableSettings.HeaderTextHundredthOrPercentageString = element?.Value ?? "%";
        }

        private static void SetHeaderTextAbsoluteString(IRatDocument document, XContainer tableSettingsElement)
        {
            var element = tableSettingsElement.Element("HeaderTextAbsoluteString");

            // This default comes from the resource class, like the note text; the millions and
            // short-scale defaults below come from the same class.
            document.TableSettings.HeaderTextAbsoluteString = element?.Value ?? Resources.TableSettingsHeaderTextAbsoluteString;
        }

        private static void SetHeaderTextThousandsString(IRatDocument document, XContainer tableSettingsElement)
        {
            var element = tableSettingsElement.Element("HeaderTextThousandsString");

            // The thousands default is a literal: an apostrophe followed by three zeros.
            document.TableSettings.HeaderTextThousandsString = element?.Value ?? "'000";
        }

        private static void SetHeaderTextMillionsString(IRatDocument document, XContainer tableSettingsElement)
        {
            // XML names are matched case-sensitively, so a key written with different capitals
            // counts as absent and takes the resource default.
            var element = tableSettingsElement.Element("HeaderTextMillionsString");

            document.TableSettings.HeaderTextMillionsString = element?.Value ?? Resources.TableSettingsHeaderTextMillionsString;
        }

        private static void SetHeaderTextShorScaleBillionsString(IRatDocument document, XContainer tableSettingsElement)
        {
            // The method name is spelled "Shor", but the XML key is spelled in full.
            var element = tableSettingsElement.Element("HeaderTextShortScaleBillionsString");

            // The property name is also spelled in full, matching the XML key rather than the
            // method name.
            document.TableSettings.HeaderTextShortScaleBillionsString = element?.Value ?? Resources.TableSettingsHeaderTextShortScaleBillions;
        }

        private static void SetHeaderTextShortScaleTrillions(IRatDocument document, XContainer tableSettingsElement)
        {
            // The XML key ends in String although the method name does not; a file must use the
            // full key, or the resource default is applied.
            var element = tableSettingsElement.Element("HeaderTextShortScaleTrillionsString");

            document.TableSettings.HeaderTextShortScaleTrillionsString = element?.Value ?? Resources.TableSettingsHeaderTextShortScaleTrillions;
        }

        /// <summary>
        /// Parses names such as "Red" or hex such as "#FF0000"; unrecognised text throws from the
        /// converter before the null check.
        /// </summary>
        private static Color GetColor(XElement element)
        {
            // A new converter is created on each call, so GetColor shares no state between
            // setters.
            var converter = new ColorConverter();
            // The invariant-culture conversion turns "#FF0000" into a Color with alpha 255, red
            // 255, green 0 and blue 0, and "#80FF0000" into the same red with alpha 128.
            var colour = converter.ConvertFromInvariantString(element.Value);

            // Guards the unboxing cast below, which would throw NullReferenceException on a null
            // result.
            if (colour == null)
            {
                throw new InvalidOperationException("Can't convert color " + element.Value);
            }
            return (Color)colour;
        }

        private static void SetDecimalTabStopIndentation(IRatDocument document, XElement tableSettingsElement)
        {
            // A present but empty element throws FormatException, and "0.25" gives 0.25.
            var element = tableSettingsElement.Element("DecimalTabStopIndentation");

            // The 0.13f default widens to double, so the stored value is about 0.1299999952 rather
            // than exactly 0.13.
            document.TableSettings.DecimalTabStopIndentation = element != null
                ? Convert.ToDouble(element.Value, CultureInfo.InvariantCulture)
                : 0.13f;
        }
    }
}
