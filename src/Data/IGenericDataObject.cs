/*
 * Value holder for a tag or anchor: a raw string Value with display and XBRL formatted forms,
 * source and destination scales, rounding and sign options, and the adaptor configuration it was
 * read through. It combines change tracking with property notifications, which can be switched off
 * and on.
 */
namespace Data
{
    using Common.Collections;
    using Common.Enums;
    using Common.ViewModelInfrastructure;
    using Data.Enums;
    using Data.Interfaces;
    using System.ComponentModel;

    public interface IGenericDataObject : IChangeTrackingViewModel, IChangeTracking, INotifyPropertyChanged
    {
        void CopyDataFrom(IGenericDataObject copyObj);

        void CopyAdaptorDataFrom(IGenericDataObject copyObject);

        /// <summary>
        /// Paired with DisableNotifications; neither returns a value, so callers cannot tell
        /// whether notifications were already on.
        /// </summary>
        void EnableNotifications();

        void DisableNotifications();

        DataAdaptorStatus AdaptorStatus { get; set; }

        string AdaptorLastReadValue { get; set; }

        string AdaptorType { get; set; }

        IObservableDictionary<string, string> Configuration { get; set; }

        bool ReverseValueSignage { get; set; }

        IScale DestinationScale { get; set; }

        IValueFormatSettings DisplayFormat { get; set; }

        IValueFormatSettings XbrlExportFormat { get; set; }

        string FormattedDisplayValue { get; set; }

        string FormattedXbrlValue { get; set; }

        /// <summary>
        /// This and the other five Is...Enabled booleans match by name the six
        /// DataObjectEnabledFlag members.
        /// </summary>
        bool IsDestinationScaleEnabled { get; set; }

        bool IsRoundingAdjustmentEnabled { get; set; }

        bool IsSignificantDecimalsEnabled { get; set; }

        bool IsSourceScaleEnabled { get; set; }

        bool IsTransformationRuleEnabled { get; set; }

        bool IsValueEnabled { get; set; }

        bool LinkSourceAndDestinationScale { get; set; }

        /// <summary>
        /// An int set independently of IsRoundingAdjustmentEnabled; the interface does not tie the
        /// two together.
        /// </summary>
        int RoundingAdjustment { get; set; }

        IScale SourceScale { get; set; }

        bool SupportsConfiguration { get; set; }

        string Type { get; set; }

        string Value { get; set; }

        TaggingContext TaggingContext { get; set; }

        bool DoNotPrint { get; set; }

        CaseType CaseType { get; set; }
    }
}
