/*
 * Resolves package and package-report names from a naming convention, an export format and manual
 * parameter values keyed by name. Each result is an Option, so a name may be absent.
 */
using System.Collections.Generic;
using Data;
using SuccincT.Options;

namespace Services.Export.Contracts;

public interface IExportedFileNameProvider
{
   Option<string> TryGetPackageReportName(FileNamingConvention fileNamingConvention,
      string exportFormat,
      IReadOnlyDictionary<string, string> manualParameterValuesByName);

   Option<string> TryGetPackageName(FileNamingConvention fileNamingConvention,
      string exportFormat,
      IReadOnlyDictionary<string, string> manualParameterValuesByName);
}
