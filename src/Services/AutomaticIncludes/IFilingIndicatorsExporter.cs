namespace Services.AutomaticIncludes
{
    /// <summary>
    /// Inserts a tag for each filing indicator that the document files (positively or negatively)
    /// into an export document.
    /// </summary>
    internal interface IFilingIndicatorsExporter : IAutomaticIncludesExporter
    {
    }
}
