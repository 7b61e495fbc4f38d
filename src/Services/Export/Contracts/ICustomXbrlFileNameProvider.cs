/*
 * Builds a custom XBRL name from report metadata, and a file name from an archive name and
 * extension.
 */
using System;

namespace Services.Export.Contracts;

public interface ICustomXbrlFileNameProvider
{
   string CreateCustomXbrlName(string reportingEntity, string id, DateTime reportDate,
      string taxonomyXbrlCustomName, string accountingVersion, string finalVersion, string subType);

   string GetCustomXbrlFileName(string archiveName, string extension);
}
