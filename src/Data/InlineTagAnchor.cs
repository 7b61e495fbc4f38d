/*
 * Anchors a tag to an IGenericDataObject and relays the object's changes. Setting Data moves the
 * PropertyChanged subscription from the old object to the new one, raises a change for Data and
 * refreshes the table cell linked to the anchor's Id. Each later change on the data object is
 * re-raised as "Data.<name>", except for status and last-read value. Selected property names also
 * persist the anchor, refresh its cell or recalculate monetary scales, as listed in the static
 * lists.
 */
using EnsureThat;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data.Interfaces;

namespace Data
{
    public sealed class InlineTagAnchor : ColdChangeTrackingViewModel, ITagAnchor
    {
        /// <summary>
        /// A shared None instance used as the starting Name.
        /// </summary>
        private static readonly Option<string> NoneName = Option<string>.None();

        /// <summary>
        /// These lists decide which reactions OnDataObjectPropertyChanged runs for a property name.
        /// A name can be in several lists; for example, AdaptorType both saves the anchor and
        /// refreshes the cell.
        /// </summary>
        private static readonly IReadOnlyList<string> IgnoreDataObjectChanges = new List<string>
        {
            nameof(IGenericDataObject.AdaptorStatus),
            nameof(IGenericDataObject.AdaptorLastReadValue)
        };

        private static readonly IReadOnlyList<string> UpdateRepositoryOnDataObjectChanges =
            new List<string>
            {
                nameof(IGenericDataObject.AdaptorType),
                nameof(IGenericDataObject.SupportsConfiguration),
                nameof(IGenericDataObject.DoNotPrint)
            };
        
        private static readonly IReadOnlyList<string> UpdateCellRepositoryOnDataObjectChanges =
            new List<string>
            {
                nameof(IGenericDataObject.AdaptorType)
            };

        /// <summary>
        /// Changes to value, source or destination scale, or rounding adjustment, trigger a scale
        /// recalculation through the updater.
        /// </summary>
        private static readonly IReadOnlyList<string> UpdateScalesOnDataObjectChanges =
            new List<string>
            {
                nameof(IGenericDataObject.Value),
                nameof(IGenericDataObject.SourceScale),
                nameof(IGenericDataObject.DestinationScale),
                nameof(IGenericDataObject.RoundingAdjustment)
            };


        private readonly ITagAnchorsRepository _tagAnchorsRepository;
        private readonly ITableCellsRepository _tableCellsRepository;
        private readonly IMonetaryDataObjectScalesUpdater _monetaryDataObjectScalesUpdater;

        private Option<string> _name = InlineTagAnchor.NoneName;

        private IGenericDataObject _data;

        /// <summary>
        /// The three collaborators are checked non-null with EnsureThat, and propertyChangeTracker
        /// goes to the base class unchecked here. Id and DocumentId cannot change after
        /// construction.
        /// </summary>
        public InlineTagAnchor(
            string id,
            Guid documentId,
            ITagAnchorsRepository tagAnchorsRepository,
            ITableCellsRepository tableCellsRepository,
            IMonetaryDataObjectScalesUpdater monetaryDataObjectScalesUpdater,
            IPropertyChangeTracker<InlineTagAnchor> propertyChangeTracker)
            : base(propertyChangeTracker)
        {
            Ensure.That(tagAnchorsRepository, "tagAnchorsRepository").IsNotNull();
            Ensure.That(tableCellsRepository, "tableCellsRepository").IsNotNull();
            Ensure.That(monetaryDataObjectScalesUpdater, "monetaryDataObjectScalesUpdater").IsNotNull();

            _tagAnchorsRepository = tagAnchorsRepository;
            _tableCellsRepository = tableCellsRepository;
            _monetaryDataObjectScalesUpdater = monetaryDataObjectScalesUpdater;

            Id = id;
            DocumentId = documentId;
        }

        public ObservableCollection<string> Tags { get; } = new ObservableCollection<string>();

        public string Id { get; }

        public string RollForwardDO { get; set; }

        public Guid DocumentId { get; }

        public Guid DocumentSegmentId { get; set; }

        public string TableReferenceId { get; set; }

        public Option<string> Name 
        {
            get
            {
                return _name;
            }

            set
            {
                SetValue(ref _name, value);
            }
        }

        public string Position { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsInsideTable { get; set; }

        public IGenericDataObject Data
        {
            get { return _data; }

            set
            {
                // Unsubscribing keeps a replaced data object from still forwarding its changes
                // into this anchor.
                if(_data != null)
                {
                    _data.PropertyChanged -= OnDataObjectPropertyChanged;
                }

                _data = value;

                if(_data != null)
                {
                    _data.PropertyChanged += OnDataObjectPropertyChanged;
                }

                // This will cause a property changed to occur with the prefix Data. in front of the changed property.
                // For example, when the data object changes its "Name" property a property changed for the "Data.Name" 
                // property will occur.
                OnPropertyChanged(nameof(Data));

                // This runs on every assignment, including null, so the linked cell is refreshed
                // whenever the data object is swapped.
                UpdateAssociatedCell();
            }
        }

        public void PerformTrackedAction(Action<ITagAnchor> trackedAction)
        {
            base.PerformTrackedAction(trackedAction);
        }

        internal void OnDataObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For example, a "Value" change on the data object raises "Data.Value" and
            // recalculates scales, while an "AdaptorStatus" change raises nothing and triggers no
            // other reaction.
            if (!IgnoreDataObjectChanges.Contains(e.PropertyName))
            {
                OnPropertyChanged("Data." + e.PropertyName);
            }

            if (UpdateRepositoryOnDataObjectChanges.Contains(e.PropertyName))
            {
                // Update stages the anchor and SaveChanges then persists it, so this order is kept
                // on each matching change.
                _tagAnchorsRepository.Update(this);
                _tagAnchorsRepository.SaveChanges();
            }

            if (UpdateCellRepositoryOnDataObjectChanges.Contains(e.PropertyName))
            {
                UpdateAssociatedCell();
            }

            if (_monetaryDataObjectScalesUpdater != null)
            {
                // Only the property names in UpdateScalesOnDataObjectChanges trigger the
                // recalculation; all other names skip it.
                if (UpdateScalesOnDataObjectChanges.Contains(e.PropertyName))
                {
                    _monetaryDataObjectScalesUpdater.UpdateScalesForTagAnchor(this);
                }
            }
        }

        private void UpdateAssociatedCell()
        {
            // The cell is found by this anchor's Id. When no cell is returned, for example for an
            // anchor outside any table, nothing is updated.
            var cell = _tableCellsRepository.GetCellByAnchorRef(Id);

            if (cell != null)
            {
                _tableCellsRepository.Update(cell);
            }
        }
    }
}
