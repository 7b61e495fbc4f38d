/*
 * Consumes the element at the reader's current position and stores, as the document's ReportDate,
 * whatever date the injected IDateTimeReader produces from it. The constructor rejects a null
 * date-time reader, and the inherited Read checks its arguments before ReadImpl runs.
 */
using Common.Helpers;
using Services.Serialization.Contracts;
using Data;
using Data.Enums;
using TaxonomyData;
using TaxonomyData.Enums;
using System.Xml;
using System.Xml.Linq;
using EnsureThat;

namespace Services.Serialization.Readers
{
    /// <summary>
    /// Sets the report date from the whole element; parsing is left to the date-time reader.
    /// </summary>
    internal sealed class ReportDateReader : RatDocumentReaderBase
    {
        private readonly IDateTimeReader _dateTimeReader;

        public ReportDateReader(IDateTimeReader dateTimeReader)
        {
            Ensure.That(dateTimeReader, ("dateTimeReader")).IsNotNull();

            _dateTimeReader = dateTimeReader;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            XElement element = ReadElement(xmlReader);
            // ReadElement has already advanced the reader past this element before the date is
            // parsed.
            document.ReportDate = _dateTimeReader.GetValue(element);
        }
    }
}
