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
        ExplicitComplete
    }
}
