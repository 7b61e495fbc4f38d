namespace Data
{
    /// <summary>
    /// The Precision Information class.
    /// <para>The Precision Information class holds the result of the current Precision Calculation.</para>
    /// </summary>
    public class PrecisionInformation
    {
        /// <summary>
        /// Result of a precision calculation.
        /// </summary>
        private Scale _scale;

        public int Precision { get; set; }
        public Scale Scale
        {
            get => _scale;
            set
            {
                // Setting null is ignored and the previous scale is kept, so the scale never
                // returns to null once set.
                if (value != null)
                {
                    _scale = value;
                }
            }
        }
    }
}
