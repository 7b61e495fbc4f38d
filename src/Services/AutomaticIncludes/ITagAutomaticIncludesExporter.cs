namespace Services.AutomaticIncludes
{
    /// <summary>
    /// Inserts the tags (with their anchors) that the taxonomy's automatic includes name into an export document.
    /// </summary>
    internal interface ITagAutomaticIncludesExporter : IAutomaticIncludesExporter
    {
    }
}
