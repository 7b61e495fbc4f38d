namespace TaxonomyData.Enums
{
    /// <summary>
    /// Legacy type which determines if aggregated value should be add or subtracted
    /// </summary>
    public enum RollupType
    {
        /// <summary>
        /// NotApplicable maps to weight zero in GetWeight.
        /// </summary>
        [LocalizableDescription("NotApplicableRollupTypeDescription")]
        NotApplicable,

        [LocalizableDescription("AddRollupTypeDescription")]
        Add,

        [LocalizableDescription("SubtractRollupTypeDescription")]
        Subtract
    }
}
