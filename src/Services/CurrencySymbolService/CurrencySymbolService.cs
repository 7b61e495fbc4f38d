/*
 * Maps currency codes to the symbols read from CurrencySymbols.xml in the configuration folder.
 * The constructor starts the load through the delegate BeginInvoke pattern and returns without
 * waiting for it. The callback ends the call, groups the loaded pairs by code and stores the
 * resulting map in a single field, which GetSymbol reads. If loading throws, the error is logged
 * and an empty map is stored instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Common.Extensions;
using EnsureThat;
using Prism.Logging;
using Services.Interfaces;
using Services.Serialization.Contracts;

namespace Services.CurrencySymbolService
{
    internal sealed class CurrencySymbolService : ICurrencySymbolService
    {
        /// <summary>
        /// This delegate type lets the loader be run with BeginInvoke, and lets the callback
        /// recover the same delegate to call EndInvoke.
        /// </summary>
        private delegate IEnumerable<CurrencySymbolPair> SymbolLoader();

        private readonly IXmlSerializationService _xmlSerializationService;
        private readonly IConfigurationFolderLocator _configurationFolderLocator;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Maps each code to its symbols in the order they appear in the file. Only EndLoadSymbols
        /// assigns it.
        /// </summary>
        private IDictionary<string, IReadOnlyCollection<string>> _symbolsByCurrencyCode;

        public CurrencySymbolService(
            IXmlSerializationService xmlSerializationService,
            IConfigurationFolderLocator configurationFolderLocator,
            ILoggerFacade logger)
        {
            Ensure.That(xmlSerializationService, nameof(xmlSerializationService)).IsNotNull();
            Ensure.That(configurationFolderLocator, nameof(configurationFolderLocator)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _xmlSerializationService = xmlSerializationService;
            _configurationFolderLocator = configurationFolderLocator;
            _logger = logger;

            new SymbolLoader(BeginLoadSymbols).BeginInvoke(EndLoadSymbols, null);
        }

        /// <summary>
        /// Returns the first symbol listed for the code, or an empty string when the lookup yields
        /// nothing.
        /// </summary>
        public string GetSymbol(string currencyCode)
            => _symbolsByCurrencyCode.TryGetValue(currencyCode)?.First() ?? String.Empty;

        private IEnumerable<CurrencySymbolPair> BeginLoadSymbols()
        {
            var fullFilePath = Path.Combine(
                _configurationFolderLocator.ConfigurationFolderPath,
                "CurrencySymbols.xml");

            return _xmlSerializationService.LoadCurrencySymbols(fullFilePath);
        }

        private void EndLoadSymbols(IAsyncResult result)
        {
            _logger.Debug($"Entering {nameof(EndLoadSymbols)}()");

            // EndInvoke rethrows any exception raised while loading; it is logged and no symbols are
            // available.
            try
            {
                // The callback only receives an IAsyncResult, so the original delegate is taken
                // from AsyncResult.AsyncDelegate in order to call EndInvoke on it.
                var deltaResult = ((SymbolLoader)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
                _symbolsByCurrencyCode = CreateSymbolsByCurrencyCode(deltaResult);
            }
            catch (Exception ex)
            {
                _logger.Log($"Failed to load currency symbols: {ex}", Category.Exception, Priority.High);
                _symbolsByCurrencyCode = new Dictionary<string, IReadOnlyCollection<string>>();
            }

            _logger.Debug($"Exiting {nameof(EndLoadSymbols)}()");
        }

        private static IDictionary<string, IReadOnlyCollection<string>> CreateSymbolsByCurrencyCode(
            IEnumerable<CurrencySymbolPair> currencySymbolPairs)
        {
            // For example, the pairs (USD, $), (USD, US$) and (EUR, €) produce USD → [$, US$] and
            // EUR → [€], so GetSymbol("USD") returns "$".
            return currencySymbolPairs.GroupBy(
                p => p.CurrencyCode,
                p => p.Symbol).ToDictionary(
                g => g.Key,
                g => g.ToReadOnly());
        }
    }
}
