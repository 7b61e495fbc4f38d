namespace Data
{
    /// <summary>
    /// Only the sign flag is carried.
    /// </summary>
    public class XbrlNumericValue
    {
       
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is negative.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is negative; otherwise, <c>false</c>.
        /// </value>
        public bool IsNegative { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlNumericValue"/> class.
        /// </summary>
        public XbrlNumericValue()
        {
        }
        #endregion
    }
}
