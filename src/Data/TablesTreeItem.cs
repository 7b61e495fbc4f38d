/*
 * Tree node for a tables view that raises change notifications when its selection is set.
 * Selection holds only for table items and variable rows; other types are forced unselected, and
 * only entry nodes report expanded.
 */
namespace Data
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using Kent.Boogaart.HelperTrinity.Extensions;

	public class TablesTreeItem : INotifyPropertyChanged
	{
		private TablesTreeViewItemType _type;
		private bool _isSelected;

		public TablesTreeItem()
		{
			this._isSelected = false;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public Interfaces.ITableEditor Table { get; set; }

		public List<TablesTreeItem> Children { get; set; }

		public string Name { get; set; }

		public TablesTreeViewItemType TableTreeItemType
		{
			get
			{
				return this._type;
			}

			// Setting the type neither re-checks the selection nor notifies, so an earlier
			// selection stays.
			set
			{
				this._type = value;
			}
		}

		public bool CanSelect
		{
			get
			{
				return this.IsSelected;
			}
		}

		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}

			set
			{
				if (this.TableTreeItemType == TablesTreeViewItemType.IsTableItem ||
					this.TableTreeItemType == TablesTreeViewItemType.VariableRow)
				{
					this._isSelected = value;
				}
				else
				{
					this._isSelected = false;
				}

				// Both events fire on every set, even if nothing changed, since CanSelect just
				// mirrors IsSelected.
				this.PropertyChanged.Raise(this, new PropertyChangedEventArgs(nameof(this.IsSelected)));
				this.PropertyChanged.Raise(this, new PropertyChangedEventArgs(nameof(this.CanSelect)));
			}
		}

		public bool IsExpanded
		{
			get
			{
				return this.TableTreeItemType == TablesTreeViewItemType.EntryNode;
			}
		}
	}
}
