using Ionic.Zip;

namespace Services.TaxonomyExtension
{
    /// <summary>
    /// Defines a contract for loading the auto tag pane state from an archive holding
    /// configuration files
    /// </summary>
    internal interface IAutoTagPaneStateLoadingService
    {
        /// <summary>
        /// Loads the auto tag pane state from the archive when the state is present in it.
        /// </summary>
        void TryLoadAutoTagPaneState(ZipFile zip);
    }
}
