/*
 * A change-tracked anchor, identified by a string, that links a data object and tag ids to a
 * document segment and a table reference. DocumentId is read-only while DocumentSegmentId can be
 * reassigned, and Name is a SuccincT Option, so an unnamed anchor holds None.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Common;
using Common.ViewModelInfrastructure;
using SuccincT.Options;

namespace Data
{
    public interface ITagAnchor : IChangeTrackingViewModel, IChangeTracking, INotifyPropertyChanged, IChangeTrackerOwner, IIdentity<string>
    {
        string RollForwardDO { get; set; }

        Guid DocumentId { get; }

        Guid DocumentSegmentId { get; set; }

        IGenericDataObject Data { get; set; }

        ObservableCollection<string> Tags { get; }

        string TableReferenceId { get; set; }

        Option<string> Name { get; set; }

        string Position { get; set; }

        bool IsReadOnly { get; set; }

        bool IsInsideTable { get; set; }

        void PerformTrackedAction(Action<ITagAnchor> trackedAction);
    }
}
