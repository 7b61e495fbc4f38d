/*
 * Holds one row of the audit trail grid: an identifier, a sequence number, who made the change,
 * when, and a comment. Each setter stores the value and raises a change notification under the
 * property's own name, so bound cells refresh as values are filled in.
 */
using System;
using System.Xml.Serialization;
using Common.ViewModelInfrastructure;
using Data;


namespace GalveRia.AuditTrailDialog
{
    public class AuditTrailRowViewModel : ViewModel
    {
        private Guid _id;
        private int _number;
        private string _modifiedBy;
        private DateTime _dateModified;
        private string _comment;

        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                OnPropertyChanged("Number");
            }
        }

        public string ModifiedBy
        {
            get
            {
                return _modifiedBy;
            }
            set
            {
                _modifiedBy = value;
                OnPropertyChanged("ModifiedBy");
            }
        }

        /// <summary>
        /// The property is spelled DateModifed, and the notification name matches that spelling, so
        /// bindings must use the same spelling.
        /// </summary>
        public DateTime DateModifed
        {
            get
            {
                return _dateModified;
            }
            set
            {
                _dateModified = value;
                // If this string stopped matching the property name, cells bound to the date would
                // stop refreshing.
                OnPropertyChanged("DateModifed");
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// A new row keeps every field at its type's default until its properties are set, for
        /// example Number is 0 and ModifiedBy is null.
        /// </summary>
        public AuditTrailRowViewModel()
        {
            
        }
    }
    
}
