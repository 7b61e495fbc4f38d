using Data;

namespace Services.Interfaces
{
    /// <summary>
    /// Service for working with transformation rule registries
    /// </summary>
    public interface ITransformationRuleRegistryService
    {
        /// <summary>
        /// Loads the transformation rule registry for the specified version
        /// </summary>
        /// <param name="version">Version of the taxonomy for which the rule registry should be loaded</param>
        /// <returns>The loaded transformation rule registry</returns>
        XbrlTransformationRuleRegistry GetTransformationRuleRegistry(int version);
    }
}
