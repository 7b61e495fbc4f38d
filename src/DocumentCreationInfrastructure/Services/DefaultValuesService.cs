/*
 * Builds the currency list once, when the service is constructed. It loads measure definitions
 * from Configuration\Measures.xml under the application base directory through the injected
 * serialization service, and keeps only undivided units whose numerator is a currency. Every
 * GetCurrencies call returns that same list, with nothing reloaded afterwards.
 */
using DocumentCreationInfrastructure.Contracts;
using Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DP = Data;
using TD = TaxonomyData;
using EnsureThat;

namespace DocumentCreationInfrastructure.Services
{
    public class DefaultValuesService : IDefaultValuesService
    {
        #region Private Fields
        private readonly IXmlSerializationService _xmlSerializationService;
        private List<DP.CustomCurrency> _currencies; 
        #endregion


        #region Constructors

        public DefaultValuesService(IXmlSerializationService xmlSerializationService)
        {
            EnsureThat.Ensure.That(xmlSerializationService, nameof(xmlSerializationService)).IsNotNull();
            _xmlSerializationService = xmlSerializationService;
            InitializeMembers();
        }
        #endregion


        #region Private Methods
        private void InitializeMembers()
        {
            //load currencies

            var unitsLoadedFromXbrl = _xmlSerializationService.LoadMeasures(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration\\"), "Measures.xml")).
                Select(measure => new DP.XbrlUnit(measure)).Where(u => u.Numerator.Type == TD.MeasureType.Currency && u.IsDivide == false).ToList();

            // Active currencies go first, sorted by their description.
            var unitsInUse = unitsLoadedFromXbrl.Where(curr => curr.Numerator.InActiveList == true).OrderBy(num => num.Numerator.Description);
            _currencies = unitsInUse.Select(unit => new DP.CustomCurrency() { Currency = unit }).ToList();
            // This entry has IsEnabled false and no Currency, and it sits between the active group
            // and the full list added below.
            _currencies.Add(new DP.CustomCurrency() { IsEnabled = false });

            // The full list repeats every loaded currency, active ones included, so active
            // currencies appear twice. For example, two loaded units with one active give 1 + 1 +
            // 2 = 4 entries.
            var currenciesToBeAdded = unitsLoadedFromXbrl.OrderBy(curr=>curr.Numerator.Description).ToList();
            _currencies.AddRange(currenciesToBeAdded.Select(unit=>new DP.CustomCurrency() { Currency = unit}));
        } 
        #endregion

        public IReadOnlyCollection<DP.CustomCurrency> GetCurrencies()
        {
            return _currencies;
        }
    }
}
