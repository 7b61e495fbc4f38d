/*
 * Represents a report variable whose identity is its variable type plus root item id, and whose
 * Value raises change notification. Equality and hashing use only those two fields, so instances
 * with a different Value or DisplayName count as the same variable in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data.Enums;
using Data.Interfaces;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Data
{
    /// <summary>
    /// Report anchor
    /// </summary>
    public class ReportVariable : NotifyPropertyChanged, IReportVariable, IConvertToTaxonomyNodeSlim
    {
        private string _value;

        public ReportVariableType VariableType { get; set; }
        public string RootItemID { get; set; } = string.Empty;
        public string Icon { get; set; }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this.SetValue(ref _value, value, "Value");
            }
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// Raises the Value notification without changing the value, so bindings re-read it.
        /// </summary>
        public void OnReportVariableChanged()
        {
            this.OnPropertyChanged("Value");
        }

        /// <summary>
        /// The enum's name is joined to RootItemID, so PeriodEndDate with an empty RootItemID
        /// hashes "PeriodEndDate", matching the two fields Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (VariableType + RootItemID ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// Any object that is not a ReportVariable becomes null here and so compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ReportVariable);
        }

        public bool Equals(IReportVariable other)
        {
            if (other == null)
            {
                return false;
            }

            return VariableType == other.VariableType && RootItemID == other.RootItemID;
        }

        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// DisplayName must be set, and only spaces are replaced in the id, so "Period End" gives
        /// id "ra_Period_End" and type "rv:Period End".
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            string type = "rv:" + DisplayName;
            string name = "ra_" + DisplayName.Replace(' ', '_');

            return new TaxonomyNodeSlim()
            {
                Id = name,
                IsAbstract = false,
                IsUsable = true,
                Type = type,
                DisplayLabel = DisplayName,
                PeriodType = PeriodType.Instant,
                SubstitutionGroup = SubstitutionGroupType.Item
            };
        }

        /// <summary>
        /// Only the period start and end date types map to Date; every other type falls back to
        /// Text.
        /// </summary>
        public static DataType GetDataType(ReportVariableType rvType)
        {
            var type = DataType.Text;

            switch (rvType)
            {
                case ReportVariableType.PeriodStartDate:
                case ReportVariableType.PeriodEndDate:
                    type = DataType.Date;
                    break;
            }

            return type;
        }
    }
}
