namespace Data
{
   /// <summary>
   /// Holds a raw value and its display form; both start as empty strings rather than null.
   /// </summary>
   public  class ValueItem
    {

       public ValueItem()
       {
           this.ActualValue = string.Empty;
           this.FormattedValue = string.Empty;
       }
        /// <summary>
        /// Gets or sets the actual value.
        /// </summary>
        /// <value>
        /// The actual value.
        /// </value>
        public string ActualValue { get; set; }

        /// <summary>
        /// Gets or sets the formatted value.
        /// </summary>
        /// <value>
        /// The formatted value.
        /// </value>
        public string FormattedValue { get; set; }

    }
}
