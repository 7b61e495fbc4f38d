// Stands in for Telerik UI for WPF (not served by any registry here): the sort, group and filter
// descriptors of Telerik.Windows.Data that the parts set on grids, holding what is set on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    /// <summary>
    /// Keeps sort, group and filter settings as plain properties, and only FilterDescriptor does
    /// real work: SatisfiesFilter reads the item's Member value, or the item itself when Member is
    /// empty, and Compare tests it against Value. Only SortDirection, Operator and Value raise
    /// PropertyChanged.
    /// </summary>
    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn,
        IsNotContainedIn,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public interface IFilterDescriptor : INotifyPropertyChanged
    {
        bool SatisfiesFilter(object item);
    }

    public abstract class DescriptorBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public abstract class SortDescriptorBase : DescriptorBase
    {
        private ListSortDirection _sortDirection;

        public ListSortDirection SortDirection
        {
            get { return _sortDirection; }
            set { _sortDirection = value; OnPropertyChanged(nameof(SortDirection)); }
        }
    }

    public abstract class GroupDescriptorBase : DescriptorBase
    {
        public ListSortDirection? SortDirection { get; set; }
        public object DisplayContent { get; set; }
    }

    /// <summary>Compares an item's member value with Value by Operator.</summary>
    public class FilterDescriptor : DescriptorBase, IFilterDescriptor
    {
        private FilterOperator _operator;
        private object _value;

        public FilterDescriptor() { }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            Member = member;
            _operator = filterOperator;
            _value = filterValue;
        }

        public string Member { get; set; }
        public bool IsCaseSensitive { get; set; }

        public FilterOperator Operator
        {
            get { return _operator; }
            set { _operator = value; OnPropertyChanged(nameof(Operator)); }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged(nameof(Value)); }
        }

        public bool SatisfiesFilter(object item)
        {
            var actual = string.IsNullOrEmpty(Member) ? item : TypeDescriptor.GetProperties(item)[Member]?.GetValue(item);
            return Compare(actual);
        }

        internal bool Compare(object actual)
        {
            var comparison = IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var left = Convert.ToString(actual) ?? string.Empty;
            var right = Convert.ToString(_value) ?? string.Empty;
            switch (_operator)
            {
                case FilterOperator.IsEqualTo: return string.Equals(left, right, comparison);
                case FilterOperator.IsNotEqualTo: return !string.Equals(left, right, comparison);
                case FilterOperator.StartsWith: return left.StartsWith(right, comparison);
                case FilterOperator.EndsWith: return left.EndsWith(right, comparison);
                case FilterOperator.Contains: return left.IndexOf(right, comparison) >= 0;
                case FilterOperator.DoesNotContain: return left.IndexOf(right, comparison) < 0;
                case FilterOperator.IsContainedIn: return right.IndexOf(left, comparison) >= 0;
                case FilterOperator.IsNotContainedIn: return right.IndexOf(left, comparison) < 0;
                case FilterOperator.IsNull: return actual == null;
                case FilterOperator.IsNotNull: return actual != null;
                case FilterOperator.IsEmpty: return left.Length == 0;
                case FilterOperator.IsNotEmpty: return left.Length > 0;
                // Ordering compares typed values only when both sides share one runtime type;
                // otherwise it compares their text, unlike Telerik, which compares in the member's
                // type. For example, int 10 against double 9.0 compares "10" with "9", so
                // IsLessThan is true.
                default:
                    var order = actual is IComparable comparable && _value != null && actual.GetType() == _value.GetType()
                        ? comparable.CompareTo(_value)
                        : string.Compare(left, right, comparison);
                    switch (_operator)
                    {
                        case FilterOperator.IsLessThan: return order < 0;
                        case FilterOperator.IsLessThanOrEqualTo: return order <= 0;
                        case FilterOperator.IsGreaterThan: return order > 0;
                        default: return order >= 0;
                    }
            }
        }
    }

    /// <summary>An observable collection whose notifications can be held back and sent as one reset.</summary>
    public class RadObservableCollection<T> : ObservableCollection<T>
    {
        private int _suspended;

        public bool NotificationsSuspended => _suspended > 0;

        public void SuspendNotifications() => _suspended++;

        public void ResumeNotifications()
        {
            if (_suspended > 0 && --_suspended == 0) Reset();
        }

        public void Reset() =>
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));

        public void AddRange(IEnumerable<T> items)
        {
            SuspendNotifications();
            foreach (var item in items) Add(item);
            ResumeNotifications();
        }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_suspended == 0) base.OnCollectionChanged(e);
        }
    }

    public class SortDescriptorCollection : RadObservableCollection<SortDescriptorBase>
    {
    }

    public class GroupDescriptorCollection : RadObservableCollection<GroupDescriptorBase>
    {
    }

    public class FilterDescriptorCollection : RadObservableCollection<IFilterDescriptor>
    {
    }

    public abstract class AggregateFunction
    {
        public string FunctionName { get; set; }
        public string Caption { get; set; }
        public string ResultFormatString { get; set; }
    }

    public class AggregateFunctionCollection : Collection<AggregateFunction>
    {
    }

    public class AggregateResult
    {
        public string FunctionName { get; set; }
        public string Caption { get; set; }
        public object Value { get; set; }
        public object FormattedValue { get; set; }
    }

    public class AggregateResultCollection : Collection<AggregateResult>
    {
    }

    public interface IGroup
    {
        object Key { get; }
        IEnumerable Items { get; }
        bool HasSubgroups { get; }
        int ItemCount { get; }
        ReadOnlyCollection<IGroup> Subgroups { get; }
        IGroup ParentGroup { get; }
    }

    public class QueryableCollectionViewGroup : IGroup
    {
        private readonly List<object> _items = new List<object>();

        public QueryableCollectionViewGroup(object key, IEnumerable items)
        {
            Key = key;
            if (items != null) foreach (var item in items) _items.Add(item);
        }

        public object Key { get; }
        public AggregateResultCollection AggregateResults { get; } = new AggregateResultCollection();
        public IEnumerable Items => _items;
        /// <summary>
        /// Groups in this stub are one level deep: Subgroups is always empty and ParentGroup null,
        /// unlike Telerik, where nested group descriptors give nested groups.
        /// </summary>
        public bool HasSubgroups => false;
        public int ItemCount => _items.Count;
        public ReadOnlyCollection<IGroup> Subgroups { get; } = new ReadOnlyCollection<IGroup>(new List<IGroup>());
        public IGroup ParentGroup => null;
    }
}
