/*
 * Module name strings, one per application module: document features, data adaptors for several
 * back-end sources, and services. Each value is the member name without its trailing "Name",
 * except DataAdaptorsCommonModuleName. These are compile-time constants, so every referencing
 * assembly embeds the value itself, and changing one means rebuilding all of its users.
 */
namespace Common.Constants
{
    public static class ModuleNames
    {
        public const string MainModuleName = "MainModule";
        public const string TableEditorModuleName = "TableEditorModule";
        public const string DocumentCreationInfrastructureModuleName = "DocumentCreationInfrastructureModule";
        public const string NewDocumentWizardModuleName = "NewDocumentWizardModule";
        public const string DocumentSegmentsModuleName = "DocumentSegmentsModule";
        public const string SerializationModuleName = "SerializationModule";
        public const string ImportModuleName = "ImportModule";
        public const string ExportModuleName = "ExportModule";
        public const string ServicesModuleName = "ServicesModule";
        public const string BookmarksModuleName = "BookmarksModule";
        public const string PresentationServicesModuleName = "PresentationServicesModule";
        public const string TaggingModuleName = "TaggingModule";
        public const string FixedFormatTablesModuleName = "FixedFormatTablesModule";
        public const string RefreshLinksModuleName = "RefreshLinksModule";
        public const string ValidationModuleName = "ValidationModule";
        public const string ValidationLinkbaseModuleName = "ValidationLinkbaseModule";
        public const string CalculationsModuleName = "CalculationsModule";
        /// <summary>
        /// The value is "DataAdaptorCommonModule", without the "s" of the member name. Code that
        /// compares against the literal text must use this spelling.
        /// </summary>
        public const string DataAdaptorsCommonModuleName = "DataAdaptorCommonModule";
        /// <summary>
        /// From here there is one module name per external data source.
        /// </summary>
        public const string EssbaseDataAdaptorModuleName = "EssbaseDataAdaptorModule";
        public const string SqlDataAdaptorModuleName = "SqlDataAdaptorModule";
        public const string ExcelDataAdaptorModuleName = "ExcelDataAdaptorModule";
        public const string HFMDataAdaptorModuleName = "HFMDataAdaptorModule";
        public const string NetSuiteDataAdaptorModuleName = "NetSuiteDataAdaptorModule";
        public const string DataModuleName = "DataModule";
        /// <summary>
        /// A separate value from ServicesModuleName; the two names refer to different modules.
        /// </summary>
        public const string ServicesApplicationModuleName = "ServicesApplicationModule";
        public const string FormatProvidersXbrlModuleName = "FormatProvidersXbrlModule";
        public const string MultiReportGenerationModuleName = "MultiReportGenerationModule";
        public const string RecentDocumentsModuleName = "RecentDocumentsModule";
        public const string DocumentManagementModuleName = "DocumentManagementModule";
        public const string CommandsModuleName = "CommandsModule";
    }
}
