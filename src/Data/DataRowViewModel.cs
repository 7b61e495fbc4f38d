/*
 * Row view model that keeps cell values in a dictionary by key and raises a property-changed
 * notification named after the key on each write.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;

namespace Data
{
    public class DataRowViewModel : HotChangeTrackingViewModel
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public DataRowViewModel(IPropertyChangeTracker<DataRowViewModel> propertyChangeTracker) :
            base(propertyChangeTracker, true)
        {
        }

        public object this[string key]
        {
            get
            {
                // Reading an unknown key adds it with a null value. A read can therefore grow the
                // dictionary, and it returns null instead of throwing.
                if (!_data.ContainsKey(key))
                {
                    _data.Add(key, null);
                }

                return _data[key];
            }
            set
            {
                if (!_data.ContainsKey(key))
                {
                    _data.Add(key, null);
                }

                _data[key] = value;
                OnPropertyChanged(key);
            }
        }

        public Dictionary<string, string> ColumnToIdMappings { get; set; } = new Dictionary<string, string>();
    }
}
