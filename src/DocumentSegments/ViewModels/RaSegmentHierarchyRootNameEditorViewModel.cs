using DocumentSegments.Services;
using DocumentSegments.ViewModels.Validators;
using EnsureThat;
using FluentValidation;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a view model for editing name of a root <see cref="IRaSegmentHierarchyRootViewModel"/>.
	/// </summary>
	internal sealed class RaSegmentHierarchyRootNameEditorViewModel : NameEditorViewModelBase
	{
		#region Fields

		private readonly IRaSegmentHierarchyRootViewModel _root;

		#endregion Fields

		#region Public Methods

		/// <summary>
		/// Initializes a new instance of the RaSegmentHierarchyRootNameEditorViewModel class with specified root and D.O.C.X. current 
		/// document service. 
		/// </summary>
		/// <param name="root">A root view model for root name editor.</param>
		/// <param name="currentDocumentService">A D.O.C.X. current document service instance.</param>
		public RaSegmentHierarchyRootNameEditorViewModel(IRaSegmentHierarchyRootViewModel root, IRaCurrentDocumentService currentDocumentService)
			: base(currentDocumentService)
		{
			// The root is read at once in InitializeMembers, so it must be non-null before that
			// call.
			Ensure.That(root, "root").IsNotNull();

			_root = root;

			InitializeMembers();
		}

		#endregion Public Methods

		#region Private Methods

		private void InitializeMembers()
		{
			Name = _root.Name;
		}

		/// <summary>
		/// Only the trimmed name is written, so leading and trailing spaces never reach the root.
		/// </summary>
		protected override void DoCommitChanges()
		{
			_root.Name = TrimmedName;
		}

		protected override bool CanCommitChanges()
		{
			// Committing is blocked when the trimmed name equals the current root name, so a
			// whitespace-only edit commits nothing.
			return _root.Name != TrimmedName && base.CanCommitChanges();
		}

		protected override IValidator GetValidator()
		{
			return new RaSegmentHierarchyRootNameEditorValidator();
		}

		#endregion Private Methods
	}
}
