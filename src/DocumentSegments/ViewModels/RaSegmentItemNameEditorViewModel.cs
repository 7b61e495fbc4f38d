using System.Threading.Tasks;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.ViewModels.Validators;
using EnsureThat;
using FluentValidation;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a view model for editing name of a <see cref="IRaSegmentItemViewModel"/>.
	/// </summary>
	internal sealed class RaSegmentItemNameEditorViewModel : NameEditorViewModelBase
	{
		#region Fields

		private readonly IRaSegmentHierarchyService _segmentHierarchyService;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RaSegmentItemNameEditorViewModel class with specified segment item view model,
		/// D.O.C.X. segment hierarchy service and current document service.
		/// </summary>
		/// <param name="segmentItem">A segment iten view model for name editing.</param>
		/// <param name="segmentHierarchyService">A D.O.C.X. segment hierarchy service.</param>
		/// <param name="currentDocumentService">A D.O.C.X. current document service.</param>
		public RaSegmentItemNameEditorViewModel(IRaSegmentItemViewModel segmentItem, IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService)
			: base(currentDocumentService)
		{
			Ensure.That(segmentItem, "segmentItem").IsNotNull();
			Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();

			_segmentHierarchyService = segmentHierarchyService;

			SegmentItem = segmentItem;

			Name = segmentItem.Name;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the underlying segment item.
		/// </summary>
		public IRaSegmentItemViewModel SegmentItem { get; }

		#endregion Public Properties

		#region Protected Methods

		/// <summary>
		/// Approves changes made in editable fields.
		/// </summary>
		protected override async Task DoCommitChangesAsync()
		{
			// The service call runs off the calling thread; the item's name is updated only after
			// it finishes, so a failing command leaves the view name unchanged.
			await Task.Run(() => _segmentHierarchyService.Execute(new ChangeSegmentItemNameCommand(CurrentDocumentService.CurrentDocument.Id)
			{
				SegmentItemId = SegmentItem.Id,
				NewName = Name
			}));
			// Stores Name as entered, whereas CanCommitChanges compares against the trimmed name.
			SegmentItem.Name = Name;
		}

		protected override bool CanCommitChanges()
		{
			return SegmentItem.Name != TrimmedName && base.CanCommitChanges();
		}

		protected override IValidator GetValidator()
		{
			return new RaSegmentItemNameEditorValidator(_segmentHierarchyService, CurrentDocumentService);
		}
		#endregion Protected Methods
	}
}
