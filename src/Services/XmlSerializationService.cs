/*
 * Checks path arguments and hands each load to the injected serializer, which reads either a path
 * directly or a stream that the loader's ProcessStream passes to a callback. Most methods only
 * delegate. LoadXmlFileAsString, LoadDimensionDefaultMembers and LoadTableDefinition read the
 * stream themselves, the last one through a layout processor resolved from the container. After
 * construction the service holds only its three dependencies and a static logger, so calls need no
 * set order. Every path overload checks its arguments first, so a bad path throws before the
 * serializer or loader is called.
 */
using Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;
using log4net;
using TaxonomyData;

namespace Services
{
    using System.IO;

    using Services.Interfaces;

    using Unity;

    /// <summary>
    /// Overloads with one path read a plain file; those with an assembly path go through the
    /// injected loader, folder or archive.
    /// </summary>
    internal sealed class XmlSerializationService : IXmlSerializationService
    {
        /// <summary>
        /// This logger is used only by LoadTableDefinition, to record at debug level a table file
        /// that failed to parse.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(XmlSerializationService));
        /// <summary>
        /// The container is kept so that CreateTableLayoutProcessor can resolve a processor on each
        /// table load, instead of taking one processor through the constructor.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IXmlSerializer _xmlSerializer;
        private readonly IXmlLoader _xmlLoader;

        /// <summary>
        /// A null dependency throws here, which is why the load methods never check the injected
        /// fields again.
        /// </summary>
        public XmlSerializationService(IUnityContainer container, IXmlSerializer xmlSerializer, IXmlLoader xmlLoader)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(xmlSerializer, nameof(xmlSerializer)).IsNotNull();
            Ensure.That(xmlLoader, nameof(xmlLoader)).IsNotNull();

            _container = container;
            _xmlSerializer = xmlSerializer;
            _xmlLoader = xmlLoader;
        }

        public TaxonomyNode LoadGeneratedXml(ExportType exportType, string filePath)
        {
            // A null or empty path throws before the serializer is reached. A path of only
            // whitespace passes this check and fails later, wherever the serializer opens it.
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadGeneratedXml(exportType, filePath);
        }

        public TaxonomyNode LoadGeneratedXml(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            // Whether short or full labels are read is decided by the application settings at call
            // time, not by the caller.
            return _xmlLoader.ProcessStream(assemblyPath, filePath, stream => _xmlSerializer.LoadGeneratedXml(GetLoadingType(), stream));
        }

        /// <summary>
        /// No argument checks are made here, so a null taxonomy goes to the serializer unchanged.
        /// </summary>
        public XDocument GetHierarchyXDocument(Taxonomy taxonomy, ExportableData hierarchyType, ExportType exportType)
        {
            return _xmlSerializer.GetExportDataXDocument(taxonomy, hierarchyType, exportType);
        }

        public DimensionalDefinition LoadDefinitionXml(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadDimensionDefinitionXml(filePath);
        }

        public DimensionalDefinition LoadDefinitionXml(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            // The serializer's stream overload is passed as a method group; the loader opens the
            // entry and supplies the stream, so no file path reaches the serializer.
            return _xmlLoader.ProcessStream(assemblyPath, filePath, _xmlSerializer.LoadDimensionDefinitionXml);
        }

        public IEnumerable<XbrlMeasure> LoadMeasures(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadMeasures(filePath);
        }

        public IEnumerable<XbrlCustomType> LoadCustomTypes(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadCustomTypes(filePath);
        }

        public IEnumerable<XbrlCustomType> LoadCustomTypes(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            return _xmlLoader.ProcessStream(assemblyPath, filePath, _xmlSerializer.LoadCustomTypes);
        }

        public IEnumerable<ValidationEntryPoint> LoadValidations(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadValidationsXml(filePath);
        }

        public IEnumerable<ValidationEntryPoint> LoadValidations(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            return _xmlLoader.ProcessStream(assemblyPath, filePath, _xmlSerializer.LoadValidationsXml);
        }

        public IEnumerable<IDpmValidationRule> LoadDpmValidations(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            return _xmlLoader.ProcessStream(assemblyPath, filePath, _xmlSerializer.LoadDpmValidationsXml);
        }

        public IReadOnlyCollection<DimensionDefaultMember> LoadDimensionDefaultMembers(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            // The callback is this class's own text parser, not a serializer method: the entry is
            // read as plain lines of words, not as XML.
            return _xmlLoader.ProcessStream(assemblyPath, filePath, LoadDimensionDefaultMembers);
        }

        public string LoadXmlFileAsString(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);

            // The reader disposes the entry stream inside the callback, before the loader closes
            // its own file.
            return _xmlLoader.ProcessStream(assemblyPath, filePath, delegate (Stream stream)
            {
                using (StreamReader inputStream = new StreamReader(stream))
                {
                    return inputStream.ReadToEnd();
                }
            });
        }

        public IEnumerable<Country> LoadCountries(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadCountriesXml(filePath);
        }

        public TaxonomySelectorItem LoadTaxonomyConfiguration(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadTaxonomyConfiguration(filePath);
        }

        public IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitions(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadTypedDomainDefinitionsXml(filePath);
        }

        public IEnumerable<XbrlTypedDomainTypeDefinition> LoadTypedDomainDefinitions(string assemblyPath, string filePath)
        {
            VerifyPathArguments(assemblyPath, filePath);
            return _xmlLoader.ProcessStream(assemblyPath, filePath, _xmlSerializer.LoadTypedDomainDefinitionsXml);
        }

        public IEnumerable<CurrencySymbolService.CurrencySymbolPair> LoadCurrencySymbols(string filePath)
        {
            VerifyFilePath(filePath);
            return _xmlSerializer.LoadCurrencySymbols(filePath);
        }

        public XbrlTransformationRuleRegistry LoadTransformationRuleRegistry(string filePath)
        {
            VerifyFilePath(filePath);
            // Any failure, including a missing file, yields null, so callers must treat null as
            // "no registry".
            try
            {
                // The bare catch also swallows exceptions that are not I/O or format errors, so a
                // null result can mean any failure inside the serializer.
                return _xmlSerializer.LoadTransformationRuleRegistry(filePath);
            }
            catch
            {
                return null;
            }
        }

        public ITableLayoutDefinition LoadTableDefinition(string assemblyPath, string filePath, string tableEntryId)
        {
            VerifyPathArguments(assemblyPath, filePath);

            // A parse or layout failure is only logged at debug level and returns an empty
            // TableLayoutDefinition, never null and never an exception.
            return _xmlLoader.ProcessStream(assemblyPath, filePath, delegate (Stream stream)
            {
                // The empty definition is assigned before the try so that the catch can fall
                // through to the return without assigning anything.
                ITableLayoutDefinition tableDefinition = new TableLayoutDefinition();
                try
                {
                    // The whole entry is read into one string and then parsed, so a large table
                    // file is held twice in memory while parsing.
                    XDocument xDocument = XDocument.Parse(new StreamReader(stream).ReadToEnd());
                    var tableLayoutProcessor = CreateTableLayoutProcessor();
                    // The table entry id chooses which table the processor builds from the
                    // document. The empty default is replaced only when this call returns without
                    // throwing.
                    tableDefinition = tableLayoutProcessor.GetTableLayoutDefinition(xDocument, tableEntryId);
                }
                catch (Exception e)
                {
                    // Only the file path is logged, not tableEntryId, so an entry that is missing
                    // from a valid file looks the same in the log as a parse error.
                    Log.DebugFormat("Invalid XML file : {0}", filePath);
                    Log.DebugFormat("{0}", e);
                }

                return tableDefinition;
            });
        }

        private void VerifyFilePath(string filePath)
        {
            // EnsureThat's IsNotNullOrEmpty rejects null and "" but accepts "   ".
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrEmpty();
        }

        private void VerifyPathArguments(string assemblyPath, string filePath)
        {
            // The assembly path is checked first, so when both arguments are empty the exception
            // names assemblyPath.
            Ensure.That(assemblyPath, nameof(assemblyPath)).IsNotNullOrEmpty();
            Ensure.That(filePath, nameof(filePath)).IsNotNullOrEmpty();
        }

        private static ExportType GetLoadingType()
        {
            // The setting is read on every call, so a change to UseShortenedLabels takes effect at
            // the next load without recreating the service. True selects
            // ComplexUsingShortenedLabels.
            return Common.CustomAppSettingsSectionBase<Common.CommonAppSettings>.Current.UseShortenedLabels ? ExportType.ComplexUsingShortenedLabels : ExportType.Complex;
        }

        private ITableLayoutProcessor CreateTableLayoutProcessor()
        {
            // A new processor is resolved per table, so no state is shared between loads unless
            // the container registers it as a singleton.
            return _container.Resolve<ITableLayoutProcessor>();
        }

        private static IReadOnlyCollection<DimensionDefaultMember> LoadDimensionDefaultMembers(Stream stream)
        {
            using (var inputStream = new StreamReader(stream))
            {
                // GetStreamData reads the whole stream at once and ToReadOnly builds the
                // collection, so every member exists before the reader and its stream are
                // disposed.
                return GetStreamData(inputStream).Select(CreateDimensionDefaultMember).ToReadOnly();
            }
        }

        /// <summary>
        /// Lines are filtered but not trimmed. For "a b\r\n c d" the pieces are "a b", "" and " c
        /// d"; the empty one is dropped, and " c d" keeps its leading space.
        /// </summary>
        private static IEnumerable<string> GetStreamData(TextReader textReader)
        {
            // Splitting on "\r" and "\n" separately leaves empty pieces for "\r\n" endings; the
            // blank filter removes them and whitespace-only lines too.
            return textReader.ReadToEnd().Split(new[] { "\r", "\n" }, StringSplitOptions.None).Where(line => !string.IsNullOrWhiteSpace(line));
        }

        /// <summary>
        /// Because the line is not trimmed, edge spaces count as empty words: " a b" yields "" as
        /// the dimension, and "a b " yields "" as the member.
        /// </summary>
        private static DimensionDefaultMember CreateDimensionDefaultMember(string data)
        {
            // A line "dim member" yields its first and last space-separated words; extra words
            // between are ignored, and a single word is used for both parts.
            return new DimensionDefaultMember(data.Split(' ').First(), data.Split(' ').Last());
        }
    }
}
