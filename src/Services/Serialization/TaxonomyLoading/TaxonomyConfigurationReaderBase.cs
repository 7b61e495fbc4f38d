/*
 * Reads TaxonomyConfiguration.xml from a taxonomy package and deserializes it with XmlSerializer
 * into a TaxonomyConfiguration. TryRead opens the file through GetStreamContainer, which by
 * default takes the entry from a zip archive through the injected file reader, and which a
 * subclass can override to read from a folder instead. Any exception while opening or
 * deserializing is logged at info level and gives a null result, so callers test for null instead
 * of catching.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using EnsureThat;
using JetBrains.Annotations;
using Prism.Logging;
using Common;
using Common.Extensions;
using Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    [UsedImplicitly]
    internal class TaxonomyConfigurationReaderBase : ITaxonomyConfigurationReader
    {
        private const string TaxonomyConfigurationFileName = "TaxonomyConfiguration.xml";
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// One serializer is built for each reader instance and reused on every TryRead call.
        /// </summary>
        private readonly System.Xml.Serialization.XmlSerializer _serializer;
        /// <summary>
        /// Protected so that an override of GetStreamContainer can choose between archive and
        /// folder reads.
        /// </summary>
        protected readonly ITaxonomyFileReader TaxonomyFileReader;

        public TaxonomyConfigurationReaderBase(
            ITaxonomyFileReader taxonomyFileReader, 
            ILoggerFacade logger)
        {
            Ensure.That(taxonomyFileReader, nameof(taxonomyFileReader)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            this.TaxonomyFileReader = taxonomyFileReader;
            _logger = logger;
            // The empty default namespace lets the configuration XML be read without a namespace
            // on its elements.
            _serializer = new System.Xml.Serialization.XmlSerializer(typeof(TaxonomyConfiguration), string.Empty);
        }

        /// <summary>
        /// Tries to read the taxonomy configuration, returns <b>null</b> if not succeeded.
        /// </summary>
        public TaxonomyConfiguration TryRead(string path)
        {
            try
            {
                // The reader and the container are disposed on every exit path, including when
                // deserialization throws, so the package file is not left open.
                using (var container = GetStreamContainer(path, TaxonomyConfigurationFileName))
                using (var reader = new StreamReader(container.Stream))
                {
                    return (TaxonomyConfiguration)_serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                _logger.Info($"Failed to load taxonomy configuration file: {path}. The format is not supported. {ex}");
                return null;
            }
        }

        /// <summary>
        /// Reads from an archive by default; the folder reader overrides this.
        /// </summary>
        public virtual StreamContainer GetStreamContainer(string path, string taxonomyConfigurationFileName)
        {
            return this.TaxonomyFileReader.ReadFromArchive(path, taxonomyConfigurationFileName);
        }
    }
}
