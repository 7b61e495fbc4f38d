namespace Services.TaxonomyExtension
{
    /// <summary>
    /// Defines a contract for creating an AutoTagPane configuration file from all the currently
    /// available mappings
    /// </summary>
    internal interface IAutoTagPaneStateSavingService
    {
        /// <summary>
        /// Writes the auto tag pane configuration to the temporary archive that is used while
        /// saving.
        /// </summary>
        void SaveAutoTagPaneState(string tempArchiveFilePath);
    }
}
