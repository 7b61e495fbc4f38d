using System;

namespace Data
{
    /// <summary>
    /// Represents the display value event argument model.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the data object.
        /// </summary>
        /// <value>
        /// The data object.
        /// </value>
        public IGenericDataObject DataObject { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the taxonomy identifier.
        /// </summary>
        /// <value>
        /// The taxonomy identifier.
        /// </value>
        public string TaxonomyId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ValueEventArgs"/> should use reversed signage.
        /// </summary>
        /// <value>
        /// <c>true</c> if use reversed signage; otherwise, <c>false</c>.
        /// </value>
        public bool UseReversedSignage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is negative value.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is negative; otherwise, <c>false</c>.
        /// </value>
        public bool IsNegative { get; set; }
    }
}
