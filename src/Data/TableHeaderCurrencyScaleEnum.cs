/*
 * Header choice between currency, scale or both.
 */
namespace Data
{
    public enum TableHeaderCurrencyScaleEnum : byte
    {
        Currency,

        Scale,

        CurrencyAndScale
    }
}
