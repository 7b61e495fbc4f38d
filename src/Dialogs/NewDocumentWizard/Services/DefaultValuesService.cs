/*
 * Builds the wizard's currency list once, at construction, from Measures.xml in the Configuration
 * folder under the application base directory, and then serves that same list. Only non-divide
 * units whose numerator is a currency are kept. Active currencies come first, sorted by
 * description, then one disabled entry with no currency, then every kept currency sorted the same
 * way.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data;
using DocumentCreationInfrastructure.Contracts;
using EnsureThat;
using Unity;
using TaxonomyData;

namespace Dialogs.NewDocumentWizard.Services
{
    internal sealed class DefaultValuesService : IDefaultValuesService
    {
        private readonly global::Services.Interfaces.IXmlSerializationService _xmlSerializationService;
        
        private List<CustomCurrency> _currencies;

        #region Constructors

        public DefaultValuesService(global::Services.Interfaces.IXmlSerializationService xmlSerializationService)
        {
            Ensure.That(xmlSerializationService, "xmlSerializationService").IsNotNull();

            _xmlSerializationService = xmlSerializationService;

            // Loading runs inside the constructor with no error handling, so any exception from
            // LoadMeasures escapes when the service is created.
            InitializeMembers();
        }

        private void InitializeMembers()
        {
            var unitsLoadedFromXbrl = _xmlSerializationService
                .LoadMeasures(Path.Combine(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"Configuration\"), @"Measures.xml"))
                .Select(measure => new XbrlUnit(measure))
                .Where(u => u.Numerator.Type == MeasureType.Currency && !u.IsDivide)
                .ToList();

            var unitsInUse = unitsLoadedFromXbrl.Where(curr => curr.Numerator.InActiveList);
            IOrderedEnumerable<XbrlUnit> sortedUnitsInUse = unitsInUse.OrderBy(num => num.Numerator.Description);

            _currencies = sortedUnitsInUse.Select(unit => new CustomCurrency { Currency = unit }).ToList();
            // This entry sits between the active block and the full block, and its Currency is
            // left unset.
            _currencies.Add(new CustomCurrency { IsEnabled = false });

            // The active units are not removed here, so an active currency appears twice: once in
            // each block.
            var currenciesToBeAdded = unitsLoadedFromXbrl.OrderBy(curr => curr.Numerator.Description).ToList();

            _currencies.AddRange(currenciesToBeAdded.Select(unit => new CustomCurrency { Currency = unit }));
        }

        #endregion // Constructors

        #region Methods

        public IReadOnlyCollection<CustomCurrency> GetCurrencies()
        {
            // Each call returns the same list instance that was built at construction.
            return _currencies;
        }
        #endregion // Methods



    }
}
