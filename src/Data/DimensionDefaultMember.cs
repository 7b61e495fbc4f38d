namespace Data
{
    /// <summary>
    /// The member a dimension takes when a fact names none.
    /// </summary>
    public sealed class DimensionDefaultMember
    {
        public DimensionDefaultMember(string dimension, string defaultMember)
        {
            Dimension = dimension;
            DefaultMember = defaultMember;
        }

        public string Dimension { get; }

        public string DefaultMember { get; }
    }
}
