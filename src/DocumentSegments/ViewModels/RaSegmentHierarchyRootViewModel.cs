/*
 * Holds the root node of the segment hierarchy tree: its name, the document type and the top-level
 * child items. The constructor stores the services, creates a name editor bound back to this root
 * and subscribes to Children, so that items added to it get this root as their Parent. Setting
 * Name to a new value publishes a hierarchy-changed event (except on the first assignment, while
 * the name is still null), copies the value into the name editor and raises a domain event
 * carrying the new name.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Events;
using DocumentSegments.Services;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a root node for <see cref="RaSegmentHierarchyTreeViewModel"/>.
	/// </summary>
	internal sealed class RaSegmentHierarchyRootViewModel : RaSegmentHierarchyItemViewModelBase, IRaSegmentHierarchyRootViewModel
	{
		#region Fields

		private readonly IEventAggregator _eventAggregator;
		private readonly IRaCurrentDocumentService _raCurrentDocumentService;
		private string _name;

		private DocumentType _documentType;

		#endregion Fields

		#region Public Properties

		/// <summary>
		/// Initializes a new instance of the RaSegmentHierarchyRootViewModel class with specified event aggregator, current document type,
		/// services and property change tracker.
		/// </summary>
		/// <param name="eventAggregator">An instance of the event aggregator.</param>
		/// <param name="documentType">A current document type.</param>
		/// <param name="currentDocumentService">A current document service.</param>
		/// <param name="raCurrentDocumentService">A D.O.C.X. current document service.</param>
		/// <param name="propertyChangeTracker">A subscription to changes of the specified properties in the given child object.</param>
		public RaSegmentHierarchyRootViewModel(IEventAggregator eventAggregator, DocumentType documentType, ICurrentDocumentService currentDocumentService, IRaCurrentDocumentService raCurrentDocumentService, IPropertyChangeTracker<RaSegmentHierarchyRootViewModel> propertyChangeTracker)
			: base(currentDocumentService, propertyChangeTracker)
		{
			Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
			Ensure.That(raCurrentDocumentService, "raCurrentDocumentService").IsNotNull();

			_eventAggregator = eventAggregator;
			_raCurrentDocumentService = raCurrentDocumentService;
			DocumentType = documentType;

			InitializeMembers();
			AttachHandlers();
		}

		private void InitializeMembers()
		{
			// The editor reads Name in its own constructor, and no name has been assigned yet, so
			// it starts with a null name; later assignments reach it through the Name setter.
			NameEditor = new RaSegmentHierarchyRootNameEditorViewModel(this, _raCurrentDocumentService);
		}

		private void AttachHandlers()
		{
			// CollectionChangedEventManager is the WPF weak event manager, so the collection holds
			// only a weak reference to this handler.
			CollectionChangedEventManager.AddHandler(Children, OnChildrenChanged);
		}

		private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add is handled; items that arrive through Replace or Reset do not get Parent
			// set here, and removed items keep their old Parent.
			if (e.Action != NotifyCollectionChangedAction.Add)
			{
				return;
			}

			foreach (
				var item in
					e.NewItems.Cast<IRaSegmentItemViewModel>())
			{
				item.Parent = this;
			}
		}

		[ChangeTracked]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Assigning the current value returns early, so no events are published for it.
				if (value == _name)
				{
					return;
				}

				// This runs before _name is updated, so the null check sees the old value: the
				// first assignment from null publishes nothing, and each later change publishes
				// once.
				RaiseRaSegmentHierarchyChangedEventIfItNotInitializing();

				_name = value;
				OnPropertyChanged("Name");

				// Keeps the editor's text in line with the root; committing the editor writes its
				// trimmed name back into this setter.
				NameEditor.Name = value;

				RaiseRaSegmentHierarchyRootNameChangedEvent();
			}
		}

		public DocumentType DocumentType
		{
			get
			{
				return _documentType;
			}
			set
			{
				if (value == _documentType)
				{
					return;
				}
				_documentType = value;
				OnPropertyChanged("DocumentType");
			}
		}

		public ObservableCollection<IRaSegmentItemViewModel> Children { get; } = new ObservableCollection<IRaSegmentItemViewModel>();

		private void RaiseRaSegmentHierarchyChangedEventIfItNotInitializing()
		{
			// A null _name is taken to mean the root is still being initialised.
			if (_name != null)
			{
				_eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
			}
		}

		private void RaiseRaSegmentHierarchyRootNameChangedEvent()
		{
			DomainEvents.Raise(new RaSegmentHierarchyRootNameChangedEvent(Name));
		}

		#endregion Public Properties
	}
}
