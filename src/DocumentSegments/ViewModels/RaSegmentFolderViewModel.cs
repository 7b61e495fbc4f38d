/*
 * Represents a folder node in the segment hierarchy, keeping its child items in an observable
 * collection. A collection-change handler attached in the constructor gives each added child this
 * folder as its Parent. Code that builds the tree therefore only adds items to Children and never
 * sets Parent itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Data;
using DocumentSegments.Contracts.Events;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;

namespace DocumentSegments.ViewModels
{
    internal sealed class RaSegmentFolderViewModel : RaSegmentItemViewModelBase, IRaSegmentFolderViewModel
    {
        private SegmentFolderType _segmentFolderType;

        /// <summary>
        /// The collection instance never changes, so the handler attached once in the constructor
        /// covers every later addition.
        /// </summary>
        public ObservableCollection<IRaSegmentItemViewModel> Children { get; } = new ObservableCollection<IRaSegmentItemViewModel>();

        public RaSegmentFolderViewModel(Services.IRaSegmentHierarchyService segmentHierarchyService,
            Services.IRaCurrentDocumentService raCurrentDocumentService, IEventAggregator eventAggregator,
            ICurrentDocumentService currentDocumentService, IPropertyChangeTracker<RaSegmentFolderViewModel> propertyChangeTracker)
            : base(segmentHierarchyService, raCurrentDocumentService, eventAggregator, currentDocumentService, propertyChangeTracker)
        {
            // The handler is attached in the constructor, so it is already in place before any
            // child can be added.
            AttachHandlers();
        }

        public SegmentFolderType SegmentFolderType
        {
            get { return _segmentFolderType; }
            set { SetValue(ref _segmentFolderType, value); }
        }

        public bool IsHidden { get; set; }

        private void AttachHandlers()
        {
            // CollectionChangedEventManager is WPF's weak event manager. The folder listens to its
            // own Children through it rather than by subscribing to CollectionChanged directly.
            CollectionChangedEventManager.AddHandler(Children, OnChildrenChanged);
        }
        
        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled. Remove, Replace, Move and Reset notifications return at
            // once, so Parent is assigned only here, when an item is added.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }


            // The handler reads only the first new item, so a batch addition is rejected rather
            // than leaving the other items without a parent. ObservableCollection.Add and Insert
            // each report a single item, so they pass this check.
            if (e.NewItems.Count > 1)
            {
                throw new InvalidOperationException("Adding more than one item at once is not supported");
            }

            // The added item records this folder as its Parent. RaSegmentItemViewModelBase exposes
            // that Parent property with a public setter.
            e.NewItems.Cast<IRaSegmentItemViewModel>().First().Parent = this;
        }
    }
}
