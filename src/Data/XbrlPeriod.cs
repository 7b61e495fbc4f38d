using System;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Common.ViewModelInfrastructure;
using EnsureThat;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Data
{
    /// <summary>
    ///     Represents an xbrl period model.
    /// </summary>
    /// <seealso cref="NotifyPropertyChanged" />
    /// <seealso cref="IIdentity{T}" />
    /// <seealso cref="ICloneable" />
    /// <seealso cref="IEquatable{T}" />
    public class XbrlPeriod : NotifyPropertyChanged, ICloneable, IEquatable<XbrlPeriod>, IIdentity<string>
    {
        #region Constants

        /// <summary>
        /// The previous period category identifier
        /// </summary>
        public const int PreviousPeriodCategoryId = 1;

        /// <summary>
        /// The current period category identifier
        /// </summary>
        public const int CurrentPeriodCategoryId = 2;

        public static readonly string PeriodOpeningName = "Opening";
        public static readonly string PeriodClosingName = "Closing";
        public static readonly string PeriodMovementName = "Movement";

        #endregion
        #region Fields

        private bool _isSelected;
        private bool _isDefault;
        private string _name;
        private PeriodType _type = PeriodType.Instant;
        /// <summary>
        /// New periods start as Instant with the start date set to the local current time when the
        /// instance is created.
        /// </summary>
        private DateTime _startDate = DateTime.Now;
        private DateTime? _endDate;
        private PeriodRole _role;
        private int _categoryId;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlPeriod"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        public XbrlPeriod(string id)
        {
            Ensure.That(id, "id").IsNotNullOrWhiteSpace();

            this.Id = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlPeriod"/> class.
        /// </summary>
        public XbrlPeriod()
            : this(Guid.NewGuid().ToString())
        {
        }
        #endregion

        #region Properties

        /// <summary>
        ///     Gets the Id.
        /// </summary>
        /// <value>
        ///     The Id.
        /// </value>
        public string Id { get; }

        /// <summary>
        ///     Gets the short code.
        /// </summary>
        /// <value>
        ///     The short code.
        /// </value>
        public string ShortCode => CreatingShortCode(this.Name, this.Category);

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="XbrlPeriod"/> is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if it is selected; otherwise, <c>false</c>.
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
        ///   <c>true</c> if this instance is default; otherwise, <c>false</c>.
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
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The Name.
        /// </value>
        public string Name
        {
            get { return this._name; }
            set { SetValue(ref this._name, value, () => this.Name); }
        }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        /// <value>
        /// The Type.
        /// </value>
        public PeriodType Type
        {
            get { return this._type; }
            set { SetValue(ref this._type, value, () => this.Type); }
        }

        /// <summary>
        /// Gets or sets the StartDate.
        /// </summary>
        /// <value>
        /// The StartDate.
        /// </value>
        public DateTime StartDate
        {
            get { return this._startDate; }
            set { SetValue(ref this._startDate, value, () => this.StartDate); }
        }

        /// <summary>
        /// Gets or sets the EndDate.
        /// </summary>
        /// <value>
        /// The EndDate.
        /// </value>
        public DateTime? EndDate
        {
            get { return this._endDate; }
            set
            {
                // For a Duration period, assigning null is silently ignored, so a duration keeps
                // its last end date. For Instant periods, null is accepted.
                if (value.HasValue || this.Type != PeriodType.Duration)
                {
                    SetValue(ref this._endDate, value, () => this.EndDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the PeriodRole.
        /// </summary>
        public PeriodRole Role
        {
            get { return this._role; }
            set { SetValue(ref this._role, value, () => this.Role); }
        }

        /// <summary>
        /// Gets or sets the category id.
        /// </summary>
        /// <value>
        /// The category id.
        /// </value>
        public int CategoryId
        {
            get { return this._categoryId; }
            set { SetValue(ref this._categoryId, value, () => this.CategoryId); }
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public string Category
        {
            get
            {
                return GetCategory(this._categoryId);
            }
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        public string FullName => this.Category + " " + this.Name;

        #endregion

        #region Methods

        /// <summary>
        /// Xbrls the equals.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>True if equal.</returns>
        public static bool XbrlEquals(XbrlPeriod first, XbrlPeriod second)
        {
            Ensure.That(first, "first").IsNotNull();
            Ensure.That(second, "second").IsNotNull();

            // Periods match when type, start date and end date agree. Two instants with null end
            // dates compare equal when their start dates agree. Name, role and category are
            // ignored.
            if (first.Type == second.Type && first.StartDate == second.StartDate)
            {
                return first.EndDate == second.EndDate;
            }

            return false;
        }

        /// <summary>
        /// Gets a category by id.
        /// </summary>
        /// <param name="categoryId">The category's identifier.</param>
        /// <returns>a category as string </returns>
        public static string GetCategory(int categoryId)
        {
            switch (categoryId)
            {
                case PreviousPeriodCategoryId:
                    return Properties.Resources.PeriodCategoryPreviousPeriod;
                case CurrentPeriodCategoryId:
                    return Properties.Resources.PeriodCategoryCurrentPeriod;
                default:
                    // Category ids other than 1 and 2, including the default of 0, map to an empty
                    // category, which gives an empty code.
                    return string.Empty;
            }
        }
        
        private static string CreatingShortCode(string periodName, string periodCategory)
        {
            var code = GetCategoryCode(periodCategory);
            // The short code is the category code plus the first letter of the name. For example,
            // a category "Current Period" with the name "Opening" gives "CPO". A null or empty
            // name gives just the category code.
            return string.IsNullOrEmpty(periodName) ? code : (code + periodName[0]);
        }

        /// <summary>
        /// Gets the category code.
        /// </summary>
        /// <param name="categoryId">The category identifier.</param>
        /// <returns>a category code as string</returns>
        public static string GetCategoryCode(int categoryId)
        {
            return GetCategoryCode(GetCategory(categoryId));
        }

        private static string GetCategoryCode(string category)
        {
            // Takes the first character of each space-separated word and skips empty pieces from
            // repeated spaces. For example, "Previous Period" gives "PP".
            return Regex.Split(category, " ").Where(str => str.Length > 0).Aggregate(string.Empty, (current, str) => current + str[0]);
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
            // Type is set before EndDate in this initializer, so the EndDate guard sees the copied
            // Type. If that order is reversed, a null end date on a duration could be handled
            // differently.
            return new XbrlPeriod(this.Id)
            {
                IsSelected = this.IsSelected,
                Name = this.Name,
                Type = this.Type,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                IsDefault = this.IsDefault,
                Role = this.Role,
                CategoryId = this.CategoryId
            };
        }

        public bool Equals(XbrlPeriod other)
        {
            // Identity rests on Id only; a clone is equal to its source.
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
