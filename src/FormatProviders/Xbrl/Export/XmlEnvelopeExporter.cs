/*
 * Wraps an exported report in an XML delivery envelope. An XbrlDelivery root holds an
 * XbrlDeclarationReport element. That element contains an Administration block, filled from the
 * XmlEnvelope values, and a Report element, whose content comes from the exportReport callback.
 * Most elements go through WriteTag, which opens the tag, runs the body delegate and closes the
 * tag. Attributes added at the start of a body therefore belong to the tag just opened, and
 * nesting follows call order.
 */
using System;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using Data;

namespace FormatProviders.Xbrl.Export
{
    internal sealed class XbrlElementDetail
    {
        public string Alias { get; set; }
        public string Uri { get; set; }
        public string Element { get; set; }
    }

    internal sealed class XmlEnvelopeExporter
    {
        #region Constants

        private const string OnegateNamespace = "http://www.onegate.eu/2010-01-01";

        #endregion

        #region Fields

        private readonly IHtmlWriter _writer;
        private readonly XmlEnvelope _xmlEnvelope;
        private readonly Action _exportReport;

        #endregion

        #region Constructors

        public XmlEnvelopeExporter(IHtmlWriter writer, XmlEnvelope xmlEnvelope, Action exportReport)
        {
            _writer = writer;
            _xmlEnvelope = xmlEnvelope;
            _exportReport = exportReport;
        }

        #endregion

        #region Methods

        public void Export()
        {
            // The whole declaration report is written as the body of the XbrlDelivery root.
            WriteTag("XbrlDelivery", WriteXbrlDeclarationReportTag);
        }

        private void WriteXbrlDeclarationReportTag()
        {
            // WriteTag takes no namespace, so this element is opened with the namespace overload
            // and closed by hand. The namespace is also repeated as an explicit xmlns attribute.
            _writer.StartTag("XbrlDeclarationReport", OnegateNamespace);
            _writer.AddAttribute("xmlns", OnegateNamespace);

            WriteAdministrationTag();
            WriteReportTag();

            _writer.EndTag();
        }

        private void WriteAdministrationTag()
        {
            WriteTag("Administration", () =>
            {
                // Added right after Administration opens and before its child elements are
                // written.
                _writer.AddAttribute("creationTime", GetUniversalTime());

                WriteFromTag();

                WriteToTag();

                WriteDomainTag();

                WriteResponseTag();
            });
        }

        private void WriteFromTag()
        {
            WriteTag("From", () =>
            {
                // declarerType carries the identifier type, and the identifier itself becomes the
                // element text.
                _writer.AddAttribute("declarerType", _xmlEnvelope.IdentifierType);
                _writer.WriteValue(_xmlEnvelope.Identifier);
            });
        }

        private void WriteToTag()
        {
            WriteTag("To", () => _writer.WriteValue(_xmlEnvelope.ToValue));
        }

        private void WriteDomainTag()
        {
            WriteTag("Domain", () => _writer.WriteValue(_xmlEnvelope.Domain));
        }

        private void WriteResponseTag()
        {
            WriteTag("Response", () =>
            {
                // The feedback attribute is always "true"; Email and Language follow as child
                // elements.
                _writer.AddAttribute("feedback", "true");

                WriteEmail();

                WriteLanguage();
            });
        }

        private void WriteEmail()
        {
            WriteTag("Email", () => _writer.WriteValue(_xmlEnvelope.Email));
        }

        private void WriteLanguage()
        {
            // The language is fixed to "FR" and is not taken from the envelope.
            WriteTag("Language", () => _writer.WriteValue("FR"));
        }

        private void WriteReportTag()
        {
            WriteTag("Report", () =>
            {
                // The action is always "replace". Generator information comes first, then the
                // callback writes the report into the still-open Report element.
                _writer.AddAttribute("action", "replace");

                _writer.WriteInstanceGeneratorInformation();

                _exportReport();
            });
        }

        private void WriteTag(string name, Action writeBody)
        {
            _writer.StartTag(name);

            writeBody();

            _writer.EndTag();
        }

        private static string GetUniversalTime()
        {
            // Converts the local time to UTC and formats it with the sortable "s" pattern
            // (yyyy-MM-ddTHH:mm:ss), which carries no offset or Z suffix.
            return DateTime.Now.ToUniversalTime().ToString("s");
        }

        #endregion
    }
}
