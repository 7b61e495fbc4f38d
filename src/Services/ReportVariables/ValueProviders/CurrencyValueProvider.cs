/*
 * Gives the text to show for a currency unit. If the document's table settings ask for anything
 * other than Symbol, it returns the unit's numerator value unchanged. Otherwise it asks the symbol
 * service for a symbol and falls back to the numerator value when the symbol is null or empty.
 * Both arguments must be non-null.
 */
using EnsureThat;
using Services.Interfaces;
using Data;
using Data.Enums;

namespace Services.ReportVariables.ValueProviders
{
    internal sealed class CurrencyValueProvider : ICurrencyValueProvider
    {
        private readonly ICurrencySymbolService _currencySymbolService;

        public CurrencyValueProvider(ICurrencySymbolService currencySymbolService)
        {
            Ensure.That(currencySymbolService, nameof(currencySymbolService)).IsNotNull();
            _currencySymbolService = currencySymbolService;
        }

        public string GetCurrencyValue(XbrlUnit currencyUnit, IRatDocument document)
        {
            Ensure.That(currencyUnit, nameof(currencyUnit)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();
            if (document.TableSettings.CurrencySymbolOrISOOption != CurrencySymbolOrISOEnum.Symbol)
            {
                // Every option other than Symbol takes this path.
                return currencyUnit.Numerator.Value;
            }
            var currencySymbol = _currencySymbolService.GetSymbol(currencyUnit.Numerator.Value);
            if (!string.IsNullOrEmpty(currencySymbol))
            {
                return currencySymbol;
            }
            // This is reached when the service has no symbol for this numerator.
            return currencyUnit.Numerator.Value;
        }
    }
}
