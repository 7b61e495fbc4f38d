/*
 * Loads calculation definitions from an XML string into the repositories, after clearing all four
 * of them. When the XML's root matches a calculation container, only the calculations repository
 * is filled, with those belonging to the requested entry point. Otherwise the text is read as a
 * free-format hierarchy: it runs through the parser's steps into the core hierarchy repository,
 * and its entry points go into the entry point repository. Deserialization failures are logged and
 * leave the repositories empty. The extension hierarchy repository is only cleared here.
 */
using Calculations.Contracts;
using Calculations.Extensions;
using Calculations.Models;
using Calculations.Repositories;
using Calculations.Models.Hierarchy;
using Calculations.Services;
using Common.Extensions;
using Common.Helpers;
using Prism.Logging;
using SuccincT.Options;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using EnsureThat;
using static EnsureThat.Ensure;

namespace Calculations
{
    internal sealed class CalculationsLoader : ICalculationsLoader
    {
        private readonly ICalculationsRepository _calculationsRepository;
        private readonly ICalculationHierarchyParser _calculationHierarchyParser;
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly ICalculationEntryPointsRepository _calculationEntryPointsRepository;
        private readonly Repositories.IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
        private readonly ILoggerFacade _logger;

        public CalculationsLoader(ICalculationsRepository calculationsRepository,
                                  ICalculationHierarchyParser calculationHierarchyParser,
                                  ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
                                  ICalculationEntryPointsRepository calculationEntryPointsRepository,
                                  Repositories.IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository,
                                  ILoggerFacade logger)
        {
            // A null dependency throws here instead of when LoadCalculations first uses it.
            That(calculationsRepository, nameof(calculationsRepository)).IsNotNull();
            That(calculationHierarchyParser, nameof(calculationHierarchyParser)).IsNotNull();
            That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
            That(calculationEntryPointsRepository, nameof(calculationEntryPointsRepository)).IsNotNull();
            That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
            That(logger, nameof(logger)).IsNotNull();

            _calculationsRepository = calculationsRepository;
            _calculationHierarchyParser = calculationHierarchyParser;
            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _calculationEntryPointsRepository = calculationEntryPointsRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
            _logger = logger;
        }

        public void LoadCalculations(string sourceXml, string entryPointId)
        {
            // All four repositories are cleared before parsing. This means a blank source or a
            // failed deserialization leaves them empty rather than holding a previous load's data.
            _calculationsRepository.Clear();
            _coreCalculationsHierarchyRepository.Clear();
            _calculationEntryPointsRepository.Clear();
            _extensionCalculationHierarchyRepository.Clear();

            if (IsCalculationContainer(sourceXml))
            {
                // A calculation set grouped by entry point fills the table calculations with
                // those of the loaded entry point only.
                TryDeserializeCalculations<CalculationContainer>(sourceXml)
                    .MatchExec(cc => _calculationsRepository.Initialize(cc.GetCalculations(entryPointId)));
                // Returning here keeps the hierarchy and entry point repositories empty for a
                // container source, even when deserialization failed.
                return;
            }

            LoadFreeFormatCalculationHierarchy(sourceXml);
        }

        /// <summary>
        /// A blank or malformed source is no container; the hierarchy load then handles it.
        /// </summary>
        private static bool IsCalculationContainer(string sourceXml)
        {
            try
            {
                // A null source is read as empty text. CanDeserialize only checks whether the
                // document's root element fits the container type; it does not deserialize the
                // content.
                using (var reader = XmlReader.Create(new StringReader(sourceXml ?? string.Empty)))
                    return new XmlSerializer(typeof(CalculationContainer)).CanDeserialize(reader);
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private void LoadFreeFormatCalculationHierarchy(string sourceXml)
        {
            // Blank text has nothing to parse, so the repositories stay cleared and no error is
            // logged.
            if (string.IsNullOrWhiteSpace(sourceXml))
            {
                return;
            }

            TryDeserializeCalculations<CalculationHierarchy>(sourceXml)
                .MatchExec(ch =>
                {
                    _coreCalculationsHierarchyRepository.Initialize(ParseCalculationHierarchy(ch));
                    // Entry points are taken from the deserialized source, not from the parsed
                    // result.
                    _calculationEntryPointsRepository.Initialize(ch.EntryPoints);
                });
        }

        private Option<T> TryDeserializeCalculations<T>(string sourceXml)
        {
            try
            {
                // Any exception from deserialization, not only XML errors, is caught below, so a
                // bad source never makes LoadCalculations throw.
                return XmlFileHelper.Deserialize<T>(sourceXml);
            }
            catch (Exception e)
            {
                // The whole exception, including its stack trace, goes into the log message.
                _logger.Error($"An error occurred when calculations deserialization: {e}");
                return Option<T>.None();
            }
        }

        private Contracts.Models.CalculationHierarchy ParseCalculationHierarchy(CalculationHierarchy calculationHierarchy)
        {
            // Every later step works on this same bag, which is then returned as the contract
            // hierarchy. Merging runs first, so storing source properties and numbering duplicate
            // nodes see the merged sections.
            var calculationHierarchyBag = _calculationHierarchyParser.ParseCalculationHierarchy(calculationHierarchy);
            _calculationHierarchyParser.MergeRelatedSections(calculationHierarchyBag);
            _calculationHierarchyParser.StoreSectionsSourceProperties(calculationHierarchyBag);
            _calculationHierarchyParser.StoreCalculationsSourceProperties(calculationHierarchyBag);
            _calculationHierarchyParser.SetNumbersForDuplicateCalculationNodesInSections(calculationHierarchyBag);

            return calculationHierarchyBag;
        }
    }
}
