/*
 * Contract that writes a document as XBRL to a stream, with an optional envelope, returning a
 * string set.
 */
using System.Collections.Generic;
using System.IO;
using Data;
using Services.Export.Contracts.Models;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Contracts
{
    public interface IXbrlDocumentExporter
    {
        ISet<string> Export(IRatDocument document, Stream output, XmlFormatSettings settings, ExportSettings exportSettings, Option<XmlEnvelope> xmlEnvelope);
    }
}
