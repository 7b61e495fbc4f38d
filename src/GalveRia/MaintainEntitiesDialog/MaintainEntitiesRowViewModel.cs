/*
 * Holds the editable values of one entity row, with each setter storing its value and raising
 * change notification. Setters whose value feeds a derived display text also notify that derived
 * property, so bound cells refresh together. The currency, scale and country texts are not stored
 * but looked up from the parent dialog view model each time they are read. Clone copies every
 * field into a new row with the same parent.
 */
using System;
using Common.ViewModelInfrastructure;
using Enterprise.ServiceData;

namespace GalveRia.MaintainEntitiesDialog
{
    /// <summary>
    /// One entity row in the maintain-entities grid. Display properties such as ReportingCurrency,
    /// ReportingScale and CountryOfIncorporation are looked up through Parent, so Parent must be
    /// set before they are read.
    /// </summary>
    public class MaintainEntitiesRowViewModel : ViewModel, ICloneable
    {
        private Guid _id;
        private string _code;
        private string _name;
        /// <summary>
        /// Holds only the key; its display text comes from Parent.GetReportingCurrency.
        /// </summary>
        private string _currencyid;
        private DateTime _yearEnd;
        /// <summary>
        /// An integer key that Parent.GetReportingScale turns into text; no range check is made
        /// here.
        /// </summary>
        private int _defaultScale;
        private DocumentInfo _template;
        /// <summary>
        /// Active dates are kept as strings and are neither parsed nor validated here, so any text
        /// is accepted.
        /// </summary>
        private string _activeFromDate;
        private string _activeToDate;
        private string _countryCode;
        private string _typeOfOrganisation;
        private string _entityURL;
        private string _entityIdentifier;

        /// <summary>
        /// Assigned only in the constructor; if it is null, reading ReportingCurrency,
        /// ReportingScale or CountryOfIncorporation throws a NullReferenceException.
        /// </summary>
        public MaintainEntitiesViewModel Parent { get; private set; }

        /// <summary>
        /// Every setter here raises its notification even when the new value equals the old one.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Derived from CurrencyId; the CurrencyId setter raises change notification for this
        /// property too.
        /// </summary>
        public string ReportingCurrency
        {
            get
            {
                // Nothing is cached, so each read reflects the parent's current lookup data.
                return Parent.GetReportingCurrency(CurrencyId);
            }
        }

        public string CurrencyId
        {
            get
            {
                return _currencyid;
            }
            set
            {
                _currencyid = value;
                OnPropertyChanged(nameof(CurrencyId));
                // ReportingCurrency has no setter, so this is the only signal the grid gets;
                // without it the currency column would keep its old text after CurrencyId changes.
                OnPropertyChanged(nameof(ReportingCurrency));
            }
        }

        public string YearEndString
        {
            // Shows day and month only, e.g. 31 December; the year of YearEnd is not displayed.
            get { return YearEnd.ToString("dd MMMM"); }
        }
        public DateTime YearEnd
        {
            get { return _yearEnd; }
            set
            {
                _yearEnd = value;
                OnPropertyChanged(nameof(YearEnd));
                // YearEndString is computed from YearEnd, so it must be re-announced whenever
                // YearEnd changes.
                OnPropertyChanged(nameof(YearEndString));
            }
        }

        public string ReportingScale
        {
            // Uses the same lookup pattern as ReportingCurrency; for example, setting DefaultScale
            // to 3 raises DefaultScale and then ReportingScale, and the grid re-reads the text for
            // 3 from Parent.
            get { return Parent.GetReportingScale(DefaultScale); }
        }

        public int DefaultScale
        {
            get
            {
                return _defaultScale;
            }
            set
            {
                _defaultScale = value;
                OnPropertyChanged(nameof(DefaultScale));
                OnPropertyChanged(nameof(ReportingScale));
            }
        }

        /// <summary>
        /// Throws when Template is null.
        /// </summary>
        public string TemplateString => Template.Name;

        public DocumentInfo Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
                OnPropertyChanged(nameof(Template));
                OnPropertyChanged(nameof(TemplateString));
            }
        }

        public string ActiveFromDate
        {
            get
            {
                return _activeFromDate;
            }
            set
            {
                _activeFromDate = value;
                OnPropertyChanged(nameof(ActiveFromDate));
            }
        }

        public string ActiveToDate
        {
            get
            {
                return _activeToDate;
            }
            set
            {
                _activeToDate = value;
                OnPropertyChanged(nameof(ActiveToDate));
            }
        }

        /// <summary>
        /// The country code is resolved through the parent on every read, and the CountryCode
        /// setter raises this property's notification.
        /// </summary>
        public string CountryOfIncorporation => Parent.GetCountry(CountryCode);

        public string CountryCode
        {
            get
            {
                return _countryCode;
            }
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                OnPropertyChanged(nameof(CountryOfIncorporation));
            }
        }

        public string TypeOfOrganisation
        {
            get
            {
                return _typeOfOrganisation;
            }
            set
            {
                _typeOfOrganisation = value;
                OnPropertyChanged(nameof(TypeOfOrganisation));
            }
        }

        public string EntityURL
        {
            get
            {
                return _entityURL;
            }
            set
            {
                _entityURL = value;
                OnPropertyChanged(nameof(EntityURL));
            }
        }

        public string EntityIdentifier
        {
            get
            {
                return _entityIdentifier;
            }
            set
            {
                _entityIdentifier = value;
                OnPropertyChanged(nameof(EntityIdentifier));
            }
        }

        /// <summary>
        /// Only Parent is set here; the other fields start at their defaults. Strings are null, Id
        /// is Guid.Empty, YearEnd is DateTime.MinValue, DefaultScale is 0 and Template is null, so
        /// YearEndString reads "01 January" under an English culture, and TemplateString fails
        /// until a template is assigned.
        /// </summary>
        public MaintainEntitiesRowViewModel(MaintainEntitiesViewModel parent)
        {
            Parent = parent;
        }

        #region ICloneable
        /// <summary>
        /// Copies the backing fields directly, so no change notifications are raised; the copy has
        /// the same Parent and Id, and Template is the same DocumentInfo reference, not a copy.
        /// </summary>
        public object Clone()
        {
            // The object initializer writes private fields of the new instance directly, which C#
            // allows within the same class; Id is read through its getter, which returns the same
            // field value.
            return new MaintainEntitiesRowViewModel(Parent)
            {
                _id = Id,
                _name = _name,
                _code = _code,
                _activeFromDate = _activeFromDate,
                _activeToDate = _activeToDate,
                _countryCode = _countryCode,
                _currencyid = _currencyid,
                _defaultScale = _defaultScale,
                _entityIdentifier = _entityIdentifier,
                _entityURL = _entityURL,
                _template = _template,
                _typeOfOrganisation = _typeOfOrganisation,
                _yearEnd = _yearEnd

            };
        }
        #endregion
    }
}
