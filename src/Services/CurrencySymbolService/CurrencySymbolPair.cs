/*
 * Pairs a currency code with one symbol, and several pairs may share the same code.
 */
namespace Services.CurrencySymbolService
{
    public class CurrencySymbolPair
    {
        public string CurrencyCode { get; set; }
        public string Symbol { get; set; }
    }
}
