namespace Data
{
    /// <summary>
    /// Whether table headers show a currency by its symbol or by its ISO code.
    /// </summary>
    public enum CurrencySymbolOrISOEnum : byte
    {
        Symbol,
        ISO
    }
}
