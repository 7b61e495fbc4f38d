namespace Validation.FormulaLinkbase.Models.Assertions
{
    /// <summary>
    /// The grouping types
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal enum GroupingType
    {
        /// <summary>
        /// Cartesian product grouping
        /// </summary>
        CartesianProduct,

        /// <summary>
        /// Zip grouping
        /// </summary>
        Zip
    }
}
