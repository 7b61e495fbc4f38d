using Data;

namespace Services.ReportVariables.ChangeTrackers
{
    /// <summary>
    /// Tracks one aspect of a document; the report variables change tracker attaches every one of them to the source document.
    /// </summary>
    internal interface IDocumentChangeTracker : IGenericChangeTracker<IRatDocument>
    {
    }
}
