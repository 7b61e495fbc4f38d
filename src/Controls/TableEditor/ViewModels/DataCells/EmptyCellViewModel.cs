/*
 * Provides one shared, lazily created cell view model, built with a base argument of zero and
 * reached through Instance.
 */
using System;

namespace Controls.TableEditor.ViewModels.DataCells
{
	internal sealed class EmptyCellViewModel : CellViewModelBase
	{
		internal static EmptyCellViewModel Instance
		{
			get { return EmptyDataCell.Value; }
		}

		private static readonly Lazy<EmptyCellViewModel> EmptyDataCell = new Lazy<EmptyCellViewModel>(() => new EmptyCellViewModel());
		private EmptyCellViewModel()
			: base(0)
		{
		}
	}
}
