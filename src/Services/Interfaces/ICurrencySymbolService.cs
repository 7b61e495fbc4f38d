/*
 * Declares a lookup from a currency code to its symbol text.
 */
namespace Services.Interfaces
{
    public interface ICurrencySymbolService
    {
        string GetSymbol(string currencyCode);
    }
}
