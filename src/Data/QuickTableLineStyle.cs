namespace Data
{
    /// <summary>
    /// The style of the line
    /// </summary>
    public enum QuickTableLineStyle : byte
    {
        /// <summary>
        /// None is zero, so a default line style draws no line.
        /// </summary>
        None,

        Single,

        Thick
    }
}
