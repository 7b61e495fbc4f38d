/*
 * Exports an IRatDocument as XBRL for a taxonomy authority, with an XML envelope that may be
 * absent.
 */
using Data;
using Services.Export.Contracts.Models;
using SuccincT.Options;

namespace Services.Export.Contracts;

public interface IXbrlExportService
{
   void Export(IRatDocument document,
      ExportSettings exportSettings,
      XmlFormatSettings settings,
      TaxonomySelectorItem authorityNode,
      Option<XmlEnvelope> xmlEnvelope);
}
