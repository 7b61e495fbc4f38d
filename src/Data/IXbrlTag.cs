/*
 * An XBRL fact tag with change tracking and display support, adding data, context, hidden state,
 * precision, sign handling and custom attributes to the fact.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using TaxonomyData.Enums;

namespace Data
{
    public interface IXbrlTag : IChangeTrackingViewModel, IChangeTracking, INotifyPropertyChanged, IXbrlDisplayItem, IXbrlFact
    {
        string TableReferenceId { get; set; }

        IGenericDataObject Data { get; set; }

        /// <summary>
        /// A string period id alongside the PeriodReference object from IXbrlFact.
        /// </summary>
        string PeriodRef { get; set; }

        PeriodType PeriodType { get; set; }

        /// <summary>
        /// Entity and unit object references sit beside the EntityRef and UnitRef strings from
        /// IXbrlFact, and nothing in the interface keeps the two forms in step.
        /// </summary>
        XbrlEntity EntityReference { get; set; }

        XbrlUnit UnitReference { get; set; }

        string ContextRef { get; set; }

        bool IsHidden { get; set; }

        bool HasUnitReference { get; }

        int Precision { get; set; }

        bool IsOverridden { get; set; }

        bool UseReversedSignageConvention { get; set; }

        bool CanUseReversedSignageConvention { get; set; }

        bool IsPreviousPeriod { get; }

        bool IsCurrentPeriod { get; }

        IDictionary<string, string> CustomAttributes { get; }

        string BlockTagType { get; set; }

        bool IsNegativeValue { get; set; }

        string XbrlId { get; set; }

        bool IsOverrideable { get; }
    }
}
