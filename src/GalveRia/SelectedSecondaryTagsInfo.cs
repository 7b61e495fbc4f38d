namespace GalveRia
{
    /// <summary>
    /// User selected secondary tags
    /// </summary>
    public class SelectedSecondaryTagsInfo
    {
        #region Public Properties

        /// <summary>
        /// HypercubeId for the selected tag
        /// </summary>
        public string HypercubeId { get; set; }

        /// <summary>
        /// DomainId for the selected tag
        /// </summary>
        public string DomainId { get; set; }

        /// <summary>
        /// DimensionId for the selected tag
        /// </summary>
        public string DimensionId { get; set; }
        #endregion
    }
}
