/*
 * Exports an IRatDocument as inline XBRL for a chosen taxonomy authority and reports progress
 * through the UpdateStatus event.
 */
using System;
using Data;
using Services.Export.Contracts.Models;

namespace Services.Export.Contracts;

public interface IInlineXbrlExportService
{
   event EventHandler<ProgressEventArgs> UpdateStatus;

   void Export(IRatDocument document,
      ExportSettings exportSettings,
      XmlFormatSettings settings,
      TaxonomySelectorItem authorityNode);
}
