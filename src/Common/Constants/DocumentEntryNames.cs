namespace Common.Constants
{
    /// <summary>
    /// Names of entries stored inside a saved document; renaming one stops older documents from
    /// loading that entry.
    /// </summary>
    public static class DocumentEntryNames
    {
        public const string CalculationNodesExtensionFile = "calculationNodesExtension";
        public const string PresentationExtensionFile = "presentationNodesExtension";
        public const string DefinitionExtensionFile = "definitionNodesExtension";
        public const string AutoTagPaneStateFile = "autoTagPaneState";
        public const string LegacySectionsExtensionsFile = "sectionsState";
        public const string RadFile = "radfile";
        public const string RapdFile = "rapdfile"; //package creator variables metadata

        /// <summary>
        /// The hard-coded password that Word, Excel and PowerPoint documents are encrypted with, even if the user doesn't configure one.
        /// </summary>
        public const string DocumentPassword = "YOUR_DOCUMENT_PASSWORD";
    }
}
