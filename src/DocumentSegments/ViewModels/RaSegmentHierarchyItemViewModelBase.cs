using System;
using Common.ViewModelInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a parent view model for segment hierarchy item view models.
	/// </summary>
	internal abstract class RaSegmentHierarchyItemViewModelBase : VersionableChangeTrackingViewModelBase, IRaSegmentHierarchyItemViewModel
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RaSegmentHierarchyItemViewModelBase class with specified current document service,
		/// property change tracker and a value indicating whether to initialize change tracking members.
		/// </summary>
		/// <param name="currentDocumentService">A instance of the ICurrentDocumentService.</param>
		/// <param name="propertyChangeTracker">A subscription to changes of the specified properties in the given child object.</param>
		protected RaSegmentHierarchyItemViewModelBase(ICurrentDocumentService currentDocumentService, IPropertyChangeTracker propertyChangeTracker)
			: base(currentDocumentService, propertyChangeTracker, true)
		{
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Id takes part in change tracking, so assigning it can mark the item as changed.
		/// </summary>
		[ChangeTracked]
		public Guid Id { get; set; }

		public NameEditorViewModelBase NameEditor { get; protected set; }

		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Left empty so hierarchy items never refresh a time stamp when they change.
		/// </summary>
		protected override void UpdateTimeStamp()
		{
		}

		#endregion Protected Methods
	}
}
