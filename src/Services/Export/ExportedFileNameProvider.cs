/*
 * Resolves export file names from a FileNamingConvention. An export format string is mapped to a
 * DocumentExportType, the convention supplies the matching FileName template, and each parameter
 * named in that template is filled in. A manual value takes precedence; otherwise the value comes
 * from the current entity or the current document. Each value may be converted to an output type
 * and formatted before being passed to the template. Both public methods return None when the
 * format is not supported or the convention defines no file name for that type.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Constants;
using Common.Extensions;
using Data;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;

namespace Services.Export
{
  internal sealed class ExportedFileNameProvider : Services.Export.Contracts.IExportedFileNameProvider
  {
    private readonly IReportingSettingsService _reportingSettingsService;
    private readonly ICurrentDocumentService _currentDocumentService;

    public ExportedFileNameProvider(
      IReportingSettingsService reportingSettingsService, 
      ICurrentDocumentService currentDocumentService)
    {
      Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();
      Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

      _reportingSettingsService = reportingSettingsService;
      _currentDocumentService = currentDocumentService;
    }

    public Option<string> TryGetPackageReportName(FileNamingConvention fileNamingConvention, string exportFormat, IReadOnlyDictionary<string, string> manualParameterValuesByName)
    {
      // Only "html" and "xhtml" (case-sensitive) map to an export type; anything else ends with
      // None.
      if (!TryConvertDocumentExportType(exportFormat).Match(out var documentExportType))
      {
        return Option<string>.None();
      }

      if (!fileNamingConvention.TryGetFileName(documentExportType).Match(out var fileName))
      {
        return Option<string>.None();
      }

      return fileName.GetFileName(GetAllParameterValuesByName(fileNamingConvention, fileName, manualParameterValuesByName));
    }

    public Option<string> TryGetPackageName(FileNamingConvention fileNamingConvention, string exportFormat, IReadOnlyDictionary<string, string> manualParameterValuesByName)
    {
      // A package name exists only for HTML exports; "xhtml" and all other formats get None here.
      if (exportFormat != "html")
      {
        return Option<string>.None();
      }

      if (!fileNamingConvention.TryGetFileName(DocumentExportType.Package).Match(out var fileName))
      {
        return Option<string>.None();
      }

      return fileName.GetFileName(GetAllParameterValuesByName(fileNamingConvention, fileName, manualParameterValuesByName));
    }

    private static Option<DocumentExportType> TryConvertDocumentExportType(string exportFormat)
    {
      Option<DocumentExportType> documentExportType;
      switch (exportFormat)
      {
        case "html":
          documentExportType = DocumentExportType.PackageReport;
          break;
        case "xhtml":
          documentExportType = DocumentExportType.XHtml;
          break;
        default:
          documentExportType = Option<DocumentExportType>.None();
          break;
      }
      return documentExportType;
    }
    
    private IReadOnlyDictionary<string, string> GetAllParameterValuesByName(FileNamingConvention fileNamingConvention, FileName fileName, IReadOnlyDictionary<string, string> manualParameterValuesByName)
    {
      var parameterValuesByName = new Dictionary<string, string>();

      foreach (var parameterName in fileName.ParameterNames)
      {
        // The manual lookup uses the supplied dictionary's own key comparer, while automatic names
        // are matched case-insensitively.
        var rawParameterValue = manualParameterValuesByName.TryGetValue(parameterName, out var rawManualParameterValue) ? rawManualParameterValue : GetAutomaticParameterValue(parameterName);
      
        ParameterBase parameter = fileNamingConvention.GetParameter(parameterName);
      
        // Add throws if the template lists the same parameter name twice.
        parameterValuesByName.Add(parameterName, ToFormattedParameterValue(parameter, rawParameterValue));
      }

      return parameterValuesByName;
    }

    private object GetAutomaticParameterValue(string parameterName)
    {
      // Only two automatic parameters exist; any other name without a manual value throws
      // InvalidOperationException and aborts the whole name.
      if (string.Equals(parameterName, "currentEntityId", StringComparison.OrdinalIgnoreCase))
      {
        return _reportingSettingsService.CurrentEntity.EntityIdentifier;
      }

      if (string.Equals(parameterName, "currentPeriodEndDate", StringComparison.OrdinalIgnoreCase))
      {
        return _currentDocumentService.CurrentDocument.GetCurrentPeriodClosingStartDate();
      }

      throw new InvalidOperationException($"Unsupported '{parameterName}' parameter name");
    }

    private static string ToFormattedParameterValue(ParameterBase parameter, object rawParameterValue)
    {
      // Conversion comes first so the format below applies to the converted type; for example, a
      // manual "7" with type "int" and format "D3" becomes 7 and then "007".
      var parameterValue = parameter.OutputType.Match(out var type)
                        ? ConvertToType(rawParameterValue, type)
                        : rawParameterValue;

      return parameter.Format.Match(out var format)
           ? ToFormattedValue(parameterValue, format)
           : parameterValue.ToString();
    }

    private static object ConvertToType(object parameterValue, string type)
    {
      // "int" is the only supported output type, compared case-insensitively; Convert.ToInt32
      // throws on non-numeric strings.
      if (string.Equals(type, "int", StringComparison.OrdinalIgnoreCase))
      {
        return Convert.ToInt32(parameterValue);
      }
      
      throw new InvalidOperationException($"Unsupported '{type}' parameter type");
    }
    
    private static string ToFormattedValue(object parameterValue, string format)
    {
      // Only DateTime and int values can take a format string; a string value with a format
      // throws.
      switch (parameterValue)
      {
        case DateTime dateTimeParameterValue:
          return dateTimeParameterValue.ToString(format);

        case int intParameterValue:
          return intParameterValue.ToString(format);

        default:
          throw new InvalidOperationException($"Unsupported '{parameterValue.GetType().Name}' parameter type to format");
      }
    }
  }
}
