/*
 * Writes xbrli:unit elements only for units that at least one tag refers to. A plain unit lists
 * its numerator measure directly. A divide unit wraps numerator and denominator measures in
 * unitNumerator and unitDenominator inside xbrli:divide. Exponents are expressed by repetition, so
 * a measure with exponent n is written n times.
 */
using System.Collections.Generic;
using System.Linq;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class UnitElementExporter : IUnitElementExporter
    {
        public void ExportInlineXbrlUnit(IHtmlWriter writer, Data.IRatDocument document, Data.XbrlUnit unit)
        {
            // A unit that no tag refers to by id is not written at all.
            if (!GetUnitRefs(document, unit).Any()) return;
            writer.StartTag("xbrli", "unit", "http://www.xbrl.org/2003/instance");
            writer.AddAttribute("id", unit.Id);
            if (unit.IsDivide)
            {
                ExportDivide(writer, unit);
            }
            else
            {
                WriteNumeratorBody(writer, unit);
            }
            writer.EndTag();
        }

        private static IEnumerable<Data.IXbrlTag> GetUnitRefs(Data.IRatDocument document, Data.XbrlUnit unit)
        {
            return document.XbrlTags.GetTagsByUnitRef(unit.Id);
        }

        private static void ExportDivide(IHtmlWriter writer, Data.XbrlUnit unit)
        {
            writer.StartTag("xbrli", "divide", "http://www.xbrl.org/2003/instance");
            WriteNumerator(writer, unit);
            WriteDenominator(writer, unit);
            writer.EndTag();
        }

        private static void WriteNumerator(IHtmlWriter writer, Data.XbrlUnit unit)
        {
            writer.StartTag("xbrli", "unitNumerator", "http://www.xbrl.org/2003/instance");
            WriteNumeratorBody(writer, unit);
            writer.EndTag();
        }

        private static void WriteNumeratorBody(IHtmlWriter writer, Data.XbrlUnit unit)
        {
            // With NumeratorExponent 2 and measure m, two measure elements are written; an
            // exponent of zero or less writes none.
            for (var i = 0; i < unit.NumeratorExponent; ++i) WriteInlineXbrlMeasure(writer, unit.Numerator);
        }

        private static void WriteDenominator(IHtmlWriter writer, Data.XbrlUnit unit)
        {
            writer.StartTag("xbrli", "unitDenominator", "http://www.xbrl.org/2003/instance");
            for (var i = 0; i < unit.DenominatorExponent; ++i) WriteInlineXbrlMeasure(writer, unit.Denominator);
            writer.EndTag();
        }

        private static void WriteInlineXbrlMeasure(IHtmlWriter writer, TaxonomyData.XbrlMeasure measure)
        {
            writer.StartTag("xbrli", "measure", "http://www.xbrl.org/2003/instance");
            // A measure is prefixed only when both prefix and URI are present; otherwise Value is
            // written as it is.
            if (!string.IsNullOrEmpty(measure.NamespacePrefix) && !string.IsNullOrEmpty(measure.NamespaceUri))
            {
                // An attribute named xmlns with the prefix as its local name declares that prefix
                // on the measure element. For example, prefix "iso4217" with value "USD" gives the
                // text "iso4217:USD", which resolves in place. The writer also records "xmlns"
                // itself in its prefix set.
                writer.AddAttribute("xmlns", measure.NamespacePrefix, null, measure.NamespaceUri);
                writer.WriteValue(measure.NamespacePrefix + ":" + measure.Value);
            }
            else
            {
                writer.WriteValue(measure.Value);
            }
            writer.EndTag();
        }
    }
}
