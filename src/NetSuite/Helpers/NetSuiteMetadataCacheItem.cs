using System.Collections.Generic;
using System.Linq;
using NetSuite.Data.Interfaces;
using Common.ViewModelInfrastructure;

namespace NetSuite.Helpers
{
    /// <summary>
    /// Metadata cache item for NetSuite classification/location/department metadata
    /// </summary>
    /// <remarks>
    /// Used to provide a concrete implementation of <see cref="NetSuite.Data.Interfaces.INetSuiteMetadataItem"/>
    /// when rehydrating a metadata cache from JSON or some other serialization scheme.  Because interfaces
    /// are not serializable, they cannot be deserialized (because they cannot be deserialized if they can't be
    /// serialized, it's a rule).  So we need this type around specifically for that purpose.
    /// </remarks>
    public class NetSuiteMetadataCacheItem : ViewModel, INetSuiteMetadataItem
    {
        #region Private Fields
        private int _id;
        private string _description;
        private string _label;
        private int _order;
        private double _balance;


        private List<int> _parentIds;
        /// <summary>
        /// Starts empty rather than null, so a deserialized item with no sort value still has a
        /// string to compare.
        /// </summary>
        private string _sort = string.Empty;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id
        {
            get => _id;
            set => SetValue(ref _id, value);
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get => _description;
            set => SetValue(ref _description, value);
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label
        {
            get => _label;
            set => SetValue(ref _label, value);
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public int Order
        {
            get => _order;
            set => SetValue(ref _order, value);
        }

        /// <summary>
        /// Gets or sets the sort.
        /// </summary>
        /// <value>
        /// The sort.
        /// </value>
        public string SortValue
        {
            get => _sort;
            set => SetValue(ref _sort, value);
        }

        /// <summary>
        /// Gets or sets the balance.
        /// </summary>
        /// <value>
        /// The balance.
        /// </value>
        public double Balance
        {
            get => _balance;
            set => SetValue(ref _balance, value);
        }


        /// <summary>
        /// Gets or sets the parent ids.
        /// </summary>
        /// <value>
        /// The parent ids.
        /// </value>
        public List<int> ParentIds
        {
            // The getter never returns null: a missing list, for example after deserializing JSON
            // without this field, is replaced by an empty one on first read.
            get => _parentIds ?? (_parentIds = new List<int>());
            // Assigning null is allowed and leaves the getter to create a fresh empty list on the
            // next read.
            set => SetValue(ref _parentIds, value);
        }

        /// <summary>
        /// The explicit interface members expose the same backing values read-only, so callers
        /// holding only the interface cannot change them.
        /// </summary>
        int INetSuiteMetadataItem.Id => Id;
        string INetSuiteMetadataItem.Label => Label;
        string INetSuiteMetadataItem.Description => Description;
        string INetSuiteMetadataItem.SortValue => SortValue;
        int INetSuiteMetadataItem.Order => Order;
        /// <summary>
        /// The interface sees the same list instance, so later edits through ParentIds show up here
        /// too.
        /// </summary>
        IReadOnlyCollection<int> INetSuiteMetadataItem.ParentIds => ParentIds;
        #endregion
    }
}
