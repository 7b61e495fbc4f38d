/*
 * Turns a tables tree item type into the path of its small image; null returns an empty string,
 * and a type with no image throws.
 */
using System;
using System.Globalization;
using Common.Converters;
using Data;

namespace GalveRia.Converters
{
	public sealed class TablesTreeItemTypeToImageConverter : ValueConverterBase<TablesTreeItemTypeToImageConverter>
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null) return String.Empty;

			// Unboxing cast: a boxed value of an unrelated type, such as a string, throws
			// InvalidCastException.
			TablesTreeViewItemType treeItemType = (TablesTreeViewItemType)value;

			return "/GalveRia.Professional;component/Images/Small/" + this.TreeItemTypeToPngName(treeItemType);
		}

		private string TreeItemTypeToPngName(TablesTreeViewItemType treeItemType)
		{
			switch (treeItemType)
			{
				case TablesTreeViewItemType.IsGroup:
					return "TableGroup.png";
				case TablesTreeViewItemType.IsMultiDimensional:
					return "MultiDimensionalTable.png";
				// This group type and IsTableItem share the same spreadsheet image.
				case TablesTreeViewItemType.VariableDimensionalTableGroup:
					return "Spread Sheet Blue.png";
				case TablesTreeViewItemType.VariableRow:
					return "Variable Row Table.png";
				case TablesTreeViewItemType.MultiDimensionalAndVariableRow:
					return "MultiDim And Variable Row Table.png";
				case TablesTreeViewItemType.FixedFormatSourceFileTable:
					return "General Ledger.png";
				case TablesTreeViewItemType.IsTableItem:
					return "Spread Sheet Blue.png";
				case TablesTreeViewItemType.VariableDimensionalTable:
					return "VariableDimensionalTable.png";
				case TablesTreeViewItemType.VariableRowTable:
					return "VariableDimensionalVariableRow.png";
				default:
					// Types with no case throw with the type's name as the message, so any new
					// enum member needs a matching case here.
					throw new ArgumentOutOfRangeException("treeItemType", treeItemType.ToString());
			}
		}
	}
}
