/*
 * Declares turning a currency unit, within a document, into a string.
 */
using Data;

namespace Services.ReportVariables.ValueProviders
{
    internal interface ICurrencyValueProvider
    {
        string GetCurrencyValue(XbrlUnit currencyUnit, IRatDocument document);
    }
}
