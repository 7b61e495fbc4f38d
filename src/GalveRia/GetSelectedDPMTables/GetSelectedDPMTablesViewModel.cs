/*
 * Presents the editor's tables as checkable trees and turns the user's ticks into a list of table
 * editors. OK is enabled while any root is fully or partly checked. Executing it gathers the
 * checked leaves' tables into SelectedTables and raises RequestClose with true, while Cancel
 * raises it with false.
 */
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Kent.Boogaart.HelperTrinity.Extensions;
using System;

namespace GalveRia.GetSelectedDPMTables
{
	internal sealed class GetSelectedDPMTablesViewModel : ViewModel
	{
		public IReadOnlyList<CheckableTablesTreeItemNode> TablesView { get; }

		public GetSelectedDPMTablesViewModel(TablesDocumentEditorViewModel tdevm)
		{
			// Each root gets its own node tree built from the editor's current items, and the top
			// two levels start expanded.
			TablesView = tdevm.TablesView.Select(t => new CheckableTablesTreeItemNode(t)).ToList();
			ExpandTwoTopLevels(TablesView);

			OKCommand = new DelegateCommand(ExecuteOKCommand, CanExecuteOKCommand);
			CancelCommand = new DelegateCommand(ExecuteCancelCommand);
		}

		public IReadOnlyList<ITableEditor> SelectedTables { get; private set; }

		public ICommand OKCommand { get; }

		public ICommand CancelCommand { get; }

		/// <summary>
		/// A root that is null has some checked descendants, so it counts as a selection too.
		/// </summary>
		public bool CanExecuteOKCommand(object parameter) =>
			TablesView.Any(root =>root.IsChecked != false);

		private void ExecuteOKCommand(object parameter)
		{
			// SelectedTables stays null until OK runs.
			SelectedTables = TablesView.SelectMany(t => t.GetCheckedLeaves().Select(l => l.Table)).ToList();

			OnRequestClose(true);
		}

		private void ExecuteCancelCommand(object parameter)
		{
			OnRequestClose(false);
		}

		private static void ExpandTwoTopLevels(IEnumerable<CheckableTablesTreeItemNode> tablesView)
		{
			foreach (var table in tablesView)
			{
				table.IsExpanded = true;
				foreach (var layer in table.Children)
				{
					layer.IsExpanded = true;
				}
			}
		}

		public event EventHandler<RequestCloseEventArgs> RequestClose;

		private void OnRequestClose(bool returnValue)
		{
			RequestClose.Raise(this, new RequestCloseEventArgs { Value = returnValue});
		}
	}
}
