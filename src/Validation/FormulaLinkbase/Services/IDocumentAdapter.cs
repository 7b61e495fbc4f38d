namespace Validation.FormulaLinkbase.Services
{
    using Data;
    using Models;

    /// <summary>
    /// Document adapter
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal interface IDocumentAdapter
    {
        /// <summary>
        /// Adapts the specified document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The <see cref="Document"/> representation of the document.</returns>
        Document Adapt(IRatDocument document);
    }
}
