/*
 * A report variable with a type, value, icon, root id and display name; because it is IEquatable,
 * hash-based collections need GetHashCode to agree with Equals.
 */
using System;
using System.ComponentModel;
using Data.Interfaces;

namespace Data
{
    public interface IReportVariable : IReportVariableHierarchyItem, INotifyPropertyChanged, IEquatable<IReportVariable>, IConvertToTaxonomyNodeSlim
    {
        ReportVariableType VariableType { get; set; }

        string Value { get; set; }

        string Icon { get; set; }

        string RootItemID { get; set; }

        string DisplayName { get; set; }
    }
}
