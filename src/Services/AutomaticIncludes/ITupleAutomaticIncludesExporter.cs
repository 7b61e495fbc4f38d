namespace Services.AutomaticIncludes
{
    /// <summary>
    /// Inserts the tuples that the taxonomy's automatic includes name into an export document.
    /// </summary>
    internal interface ITupleAutomaticIncludesExporter : IAutomaticIncludesExporter
    {
    }
}
