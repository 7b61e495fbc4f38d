/*
 * Loads a transformation rule registry from the file at the given path.
 */
using Data;

namespace Services.Serialization.Contracts
{
    public interface ITransformationRuleRegistryReader
    {
        XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string registryFilePath);
    }
}
