namespace Validation.FormulaLinkbase.Services
{
    using Data;
    using Models.Values;

    /// <summary>
    /// Fact values service
    /// </summary>
    [Modules.Interception.DoNotDelegate]
    internal interface IFactValuesService
    {
        /// <summary>
        /// Gets the fact value.
        /// </summary>
        /// <param name="factId">The factId.</param>
        /// <param name="document">The document.</param>
        FactValueBase GetFactValue(string factId, IRatDocument document);

        /// <summary>
        /// Determines whether [is reported fact] [the specified fact identifier].
        /// </summary>
        /// <param name="factId">The fact identifier.</param>
        /// <param name="document">The document.</param>
        bool IsReportedFact(string factId, IRatDocument document);
    }
}
