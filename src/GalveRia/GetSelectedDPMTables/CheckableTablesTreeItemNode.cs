/*
 * Specializes the generic checkable tree node for TablesTreeItem content, reading each item's
 * Children to build child nodes of the same type.
 */
using Data;

namespace GalveRia.GetSelectedDPMTables
{
	internal sealed class CheckableTablesTreeItemNode : CheckableTreeNode<TablesTreeItem>
	{
		public CheckableTablesTreeItemNode(TablesTreeItem content) : base(content, t => t.Children)
		{
		}

		protected override CheckableTreeNode<TablesTreeItem> Create(TablesTreeItem content)
			=> new CheckableTablesTreeItemNode(content);
	}
}
