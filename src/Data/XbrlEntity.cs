using System;
using System.Diagnostics.CodeAnalysis;
using Common;
using Common.ViewModelInfrastructure;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// Represents an xbrl entity model.
    /// </summary>
    /// <seealso cref="NotifyPropertyChanged"/>
    /// <seealso cref="IIdentity{T}"/>
    /// <seealso cref="ICloneable"/>
    /// <seealso cref="IEquatable{T}"/>
    public class XbrlEntity : NotifyPropertyChanged, ICloneable, IEquatable<XbrlEntity>, IIdentity<string>
    {
        #region Fields

        private bool _isSelected;
        private bool _isDefault;
        private string _entityIdentifier;
        private EntityScheme _scheme;
        private string _name;
        private Country _countryOfIncorporation;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlEntity"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        public XbrlEntity(string id)
        {
            // The id must be non-blank; the parameterless constructor supplies a new GUID string
            // so every entity has an identity.
            Ensure.That(id, "id").IsNotNullOrWhiteSpace();

            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlEntity"/> class.
        /// </summary>
        public XbrlEntity()
            : this(Guid.NewGuid().ToString())
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Id.
        /// </summary>
        /// <value>
        /// The Id.
        /// </value>
        public string Id { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="XbrlEntity"/> is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if it is selected; otherwise, <c>false</c>.
        /// </value>
        
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                SetValue(ref this._isSelected, value, () => this.IsSelected);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is default; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefault
        {
            get
            {
                return this._isDefault;
            }

            set
            {
                SetValue(ref this._isDefault, value, () => this.IsDefault);
            }
        }

        /// <summary>
        /// Gets or sets the entity identifier.
        /// </summary>
        /// <value>The entity identifier.</value>
        public string EntityIdentifier
        {
            get { return this._entityIdentifier; }
            set { SetValue(ref this._entityIdentifier, value, () => this.EntityIdentifier); }
        }

        /// <summary>
        /// Gets or sets the scheme.
        /// </summary>
        /// <value>The scheme.</value>
        public EntityScheme Scheme
        {
            get { return this._scheme; }
            set { SetValue(ref this._scheme, value, () => this.Scheme); }
        }

        /// <summary>
        /// Get the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return this._name; }
            set { SetValue(ref this._name, value, () => this.Name); }
        }

        /// <summary>
        /// Get the country of incorporation.
        /// </summary>
        /// <value>The country of incorporation.</value>
        public Country CountryOfIncorporation
        {
            get { return this._countryOfIncorporation; }
            set { SetValue(ref this._countryOfIncorporation, value, () => this.CountryOfIncorporation); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified first is equal to the specified second.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>
        /// <c>true</c> if the specified first is equal to the specified second; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// first
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// second
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive")]
        public static bool XbrlEquals(XbrlEntity first, XbrlEntity second)
        {
            // Null arguments raise ArgumentException rather than ArgumentNullException.
            if (first == null)
            {
                throw new ArgumentException("Parameter first cannot be null.");
            }

            if (second == null)
            {
                throw new ArgumentException("Parameter second cannot be null.");
            }

            // Compares business identity, that is the identifier and the scheme URI, rather than
            // Id. A null Scheme on either side is compared as a null scheme URI.
            return first.EntityIdentifier == second.EntityIdentifier && first.Scheme?.SchemeUri == second.Scheme?.SchemeUri;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // The clone keeps the same Id, so it is Equal to the original and has the same hash.
            // IsSelected is not copied and stays false.
            var clone = new XbrlEntity(this.Id)
            {
                EntityIdentifier = this.EntityIdentifier,
                Name = this.Name,
                IsDefault = this.IsDefault
            };

            // Scheme and country are deep-cloned only when present; otherwise the clone keeps
            // null.
            if (this.Scheme != null)
            {
                clone.Scheme = (EntityScheme)Scheme.Clone();
            }

            if (this.CountryOfIncorporation != null)
            {
                clone.CountryOfIncorporation = (Country)CountryOfIncorporation.Clone();
            }

            return clone;
        }

        public bool Equals(XbrlEntity other)
        {
            // Equality uses Id alone, so edits to the identifier, scheme or name do not change
            // equality or the hash.
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
