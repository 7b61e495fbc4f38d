using System;
using System.Diagnostics.CodeAnalysis;

namespace Data
{
    /// <summary>
    /// Provides a unit under references
    /// </summary>
    /// <seealso cref="Data.IVariableScaleReference" />
    /// <seealso cref="ICloneable" />
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed by AB / CD")]
    public class VariableScaleReference : IVariableScaleReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableScaleReference" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="description">The description.</param>
        public VariableScaleReference(Guid id, string description)
        {
            Id = id;
            Description = description;
            // ShortDescription starts as the full description and has a private setter, so outside
            // code can never change it.
            ShortDescription = description;
        }

        public Guid Id { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public int Value { get; set; }

        /// <summary>
        /// Gets or sets the ShortDescription.
        /// </summary>
        /// <value>
        /// The ShortDescription.
        /// </value>
        public string ShortDescription { get; private set; }

        public object Clone()
        {
            // The clone is rebuilt through the constructor, so ShortDescription is reset to the
            // description and any other value for it is not copied.
            return new VariableScaleReference(Id, Description)
            {
                Value = Value,
            };
        }

        public override string ToString()
        {
            return Description;
        }

        public override bool Equals(object obj)
        {
            var other = obj as VariableScaleReference;
            if (other == null)
            {
                return false;
            }

            // Equality and the hash use only Id; two references with the same Id but different
            // Value or Description are equal.
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
