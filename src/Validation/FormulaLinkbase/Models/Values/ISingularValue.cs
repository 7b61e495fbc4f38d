namespace Validation.FormulaLinkbase.Models.Values
{
    using SuccincT.Options;

    /// <summary>
    /// Singular value
    /// </summary>
    internal interface ISingularValue
    {
        /// <summary>
        /// Gets the fact id.
        /// </summary>
        /// <value>The fact id.</value>
        Option<string> FactId { get; }

        /// <summary>
        /// Gets a value indicating whether it is constant or not.
        /// </summary>
        /// <value>The constant or not.</value>
        bool IsConstant { get; }

        /// <summary>
        /// Gets the value string.
        /// </summary>
        /// <returns>The <see cref="string"/> value string.</returns>
        string GetValueString();
    }
}
