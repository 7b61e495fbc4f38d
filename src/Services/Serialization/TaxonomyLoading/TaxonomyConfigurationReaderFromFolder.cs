/*
 * Reads taxonomy configuration from an unpacked folder rather than an archive. The base class does
 * the reading, and this override only opens the named configuration file under the given folder
 * through the file reader.
 */
using JetBrains.Annotations;
using Prism.Logging;
using Common;

namespace Services.Serialization.TaxonomyLoading
{
    [UsedImplicitly]
    internal sealed class TaxonomyConfigurationReaderFromFolder : TaxonomyConfigurationReaderBase
    {
        public TaxonomyConfigurationReaderFromFolder(
            ITaxonomyFileReader taxonomyFileReader, 
            ILoggerFacade logger) 
            : base(taxonomyFileReader, logger)
        {
        }

        public override StreamContainer GetStreamContainer(string path, string taxonomyConfigurationFileName)
        {
            return this.TaxonomyFileReader.ReadFromFolder(path, taxonomyConfigurationFileName);
        }
    }
}
