/*
 * Reads an XML footnotes element with the inherited ReadElement and turns each Footnote child into
 * a footnote object through the injected factory, then adds the results to the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using EnsureThat;

using Data;
using Data.Interfaces;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal sealed partial class FootnotesReader : RatDocumentReaderBase
    {
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;

        public FootnotesReader(IXbrlFootnoteFactory xbrlFootnoteFactory)
        {
            // A null factory fails here at construction, not later during reading.
            Ensure.That(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory)).IsNotNull();

            _xbrlFootnoteFactory = xbrlFootnoteFactory;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            // Footnotes are appended to any the document already holds.
            document.XbrlFootnotes.AddRange(ReadFootnotes(ReadElement(xmlReader)));
        }

        private IEnumerable<IXbrlFootnote> ReadFootnotes(XElement footnotesElement)
        {
            // Only direct children named exactly Footnote with no namespace are mapped. ToList
            // runs the factory once for every element before returning.
            return footnotesElement.Elements("Footnote").Select(_xbrlFootnoteFactory.FromXElement).ToList();
        }
    }
}
