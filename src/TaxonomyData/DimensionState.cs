namespace TaxonomyData
{
    /// <summary>
    /// NotSet comes before the three tracked states.
    /// </summary>
    public enum DimensionState
    {
        NotSet,
        Incomplete,
        DefaultComplete,
        ExplicitComplete,
        // Other versions' members, which 032's DimensionStateToImageConverter names.
        NotValidated,
        Validating,
        OK
    }
}
