/*
 * Carries the options for one export run: paths and names, entity metadata and behaviour flags.
 * Clone derives a per-report copy from it.
 */
namespace Services.Export.Contracts.Models;

public class ExportSettings
{
   public ExportSettings(
      string exportPath,
      string title = null,
      string entityName = null,
      string extensionPackageFileNameBase = null,
      string customXbrlName = null)
   {
      // The single exportPath seeds ExportFilePath, DefaultExportFileName and ReportName. Only
      // ExportFilePath and ReportName can be reassigned later, so DefaultExportFileName keeps the
      // path given at construction.
      ExportFilePath = exportPath;
      DefaultExportFileName = exportPath;
      ReportName = exportPath;
      Title = title;
      EntityName = entityName;
      ExtensionPackageFileNameBase = extensionPackageFileNameBase;
      CustomXbrlName = customXbrlName;
   }

   public string ExportFilePath { get; set; }

   /// <summary>
   /// Starts as an empty string rather than null, so readers get a string even if Year is never
   /// set.
   /// </summary>
   public string Year { get; set; } = string.Empty;

   public string DefaultExportFileName { get; }

   public string ReportName { get; set; }

   public string Title { get; }

   public string EntityName { get; }

   public string ExtensionPackageFileNameBase { get; }

   public string CustomXbrlName { get; }

   public bool ShouldUsePageExport { get; set; }

   public bool ShouldUseCurrentScreenResolution { get; set; }

   public bool ShouldShowPrintPreview { get; set; }

   public bool ShouldCalculateHashes { get; set; }

   public ExportSettings Clone(string exportFilePath,
      string title,
      string reportName)
   {
      // Only the path, title and report name change, while entity name, extension package base,
      // custom XBRL name, Year and all four flags are copied. For example, Clone("b.pdf", t, "r")
      // gives ExportFilePath and DefaultExportFileName "b.pdf" but ReportName "r".
      return new ExportSettings(exportFilePath, title, EntityName, ExtensionPackageFileNameBase, CustomXbrlName)
      {
         ReportName = reportName,
         Year = Year,
         ShouldUsePageExport = ShouldUsePageExport,
         ShouldUseCurrentScreenResolution = ShouldUseCurrentScreenResolution,
         ShouldShowPrintPreview = ShouldShowPrintPreview,
         ShouldCalculateHashes = ShouldCalculateHashes
      };
   }
}
