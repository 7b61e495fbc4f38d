/*
 * Picks a table icon path for a tree item by reading three flags from the bound value:
 * dimension-driven rows, multi-dimensional, and typed sheet. The flags are read only when the
 * runtime type is exactly TableReference or TableLayoutDefinition. Any other non-null value keeps
 * all three flags false and so maps to the plain table icon. The flags select a
 * TablesTreeViewItemType, which is returned directly when the parameter is "HelpText". Otherwise
 * it is mapped to an image file name appended to a relative component path.
 */
namespace GalveRia.Converters
{
    using System;
    using System.Text;
    using System.Windows.Data;
    using System.Globalization;
    using Data;

    /// <summary>
    /// Converts the icon for a TableReference based upon its attributes.
    /// </summary>
    public class TableTypeToImageConverter : IValueConverter
    {
        /// <summary>
        /// When true, the multi-dimensional checks are bypassed, so the result can only be the
        /// variable-row icon or the plain table icon.
        /// </summary>
        public bool SkipMultiDimensionalAndGrouping { get; set; }

        /// <summary>
        /// Convert the incoming TableReference into the URI of its icon.
        /// </summary>
        /// <param name="value">An instance of TableReference.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>A string containing the URI to the table icon.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null input yields an empty string rather than null.
            if (value != null)
            {
                var builder = new StringBuilder();
                var belongsToMultiDimensionalDefinition = false;
                var isDimensionalDefinition = false;
                var containsOnlySheetDefinition = false;
                if (value != null)
                {
                    // Exact type comparison: a subclass of TableReference does not match here, and
                    // its flags stay false.
                    if (value.GetType() == typeof(TableReference))
                    {
                        isDimensionalDefinition = ((TableReference)value).IsTypedDimensionDriven;
                        belongsToMultiDimensionalDefinition = ((TableReference)value).IsMultiDimensional;
                        containsOnlySheetDefinition = ((TableReference)value).IsTypedSheet;
                    }

                    // Reads the same three meanings from the layout definition, using IsTypedRows
                    // as the dimension-driven flag.
                    if (value.GetType() == typeof(TableLayoutDefinition))
                    {
                        isDimensionalDefinition = ((TableLayoutDefinition)value).IsTypedRows;
                        belongsToMultiDimensionalDefinition = ((TableLayoutDefinition)value).IsMultiDimensional;
                        containsOnlySheetDefinition = ((TableLayoutDefinition)value).IsTypedSheet;
                    }

                    // Relative path without a pack scheme; the file name chosen below is appended
                    // to it.
                    builder.Append("/GalveRia.Professional;component/Images/Small/");

                    // Default when no branch below matches, for example when only the sheet flag
                    // is set (false, false, true).
                    var tableTypeToAppend = TablesTreeViewItemType.IsTableItem;

                    // The branches are tested in order and the first match wins, so the later,
                    // looser tests only see combinations the earlier ones rejected.
                    if (!SkipMultiDimensionalAndGrouping)
                    {
                        // Valid combinations are:
                        // isDim | belongsToMD | isSheet
                        // true  | true        | false    | MultiDim And Variable Row Table
                        // true  | true        | true     | Variable Dimension Variable Row
                        // false | true        | true     | Variable Dimensional
                        // false | true        | false    | MultiDimensional
                        // true  | false       | false    | Variable Row
                        // false | false       | false    | Table
                
                        if (isDimensionalDefinition && belongsToMultiDimensionalDefinition && !containsOnlySheetDefinition)
                        {
                            tableTypeToAppend = TablesTreeViewItemType.MultiDimensionalAndVariableRow;
                        }
                        else if (isDimensionalDefinition && belongsToMultiDimensionalDefinition && containsOnlySheetDefinition)
                        {
                            tableTypeToAppend = TablesTreeViewItemType.MultiDimensionalVariableRowAndTypedSheet;
                        }
                        else if ((!isDimensionalDefinition) && belongsToMultiDimensionalDefinition && containsOnlySheetDefinition)
                        {
                            // Reached only when the item is multi-dimensional with a typed sheet
                            // but not dimension-driven.
                            tableTypeToAppend = TablesTreeViewItemType.MultiDimensionalAndTypedSheet;
                        }
                        else if ((!isDimensionalDefinition) && belongsToMultiDimensionalDefinition)
                        {
                            // Multi-dimensional without a typed sheet; the typed-sheet case was
                            // taken by the branch above.
                            tableTypeToAppend = TablesTreeViewItemType.IsMultiDimensional;
                        }
                        else if (isDimensionalDefinition)
                        {
                            // Dimension-driven but not multi-dimensional, whatever the sheet flag;
                            // for example (true, false, true) lands here.
                            tableTypeToAppend = TablesTreeViewItemType.VariableRow;
                        }
                    }
                    else
                    {
                        // In skip mode the multi-dimensional and sheet flags are ignored, so
                        // (true, true, true) gives VariableRow instead of the combined icon.
                        if (isDimensionalDefinition)
                        {
                            tableTypeToAppend = TablesTreeViewItemType.VariableRow;
                        }
                    }

                    // With this parameter the enum value itself is returned, not a path string.
                    if (Equals(parameter, "HelpText"))
                    {
                        return tableTypeToAppend;
                    }

                    // Every enum value assigned above has a file name here, so the returned string
                    // always ends in one of these images.
                    switch (tableTypeToAppend)
                    {
                        case TablesTreeViewItemType.IsGroup:
                            builder.Append("TableGroup.png");
                            break;
                        case TablesTreeViewItemType.IsMultiDimensional:
                            builder.Append("MultiDimensionalTable.png");
                            break;
                        case TablesTreeViewItemType.IsTableItem:
                            builder.Append("Spread Sheet Blue.png");
                            break;
                        case TablesTreeViewItemType.VariableRow:
                            builder.Append("Variable Row Table.png");
                            break;
                        case TablesTreeViewItemType.MultiDimensionalAndVariableRow:
                            builder.Append("MultiDim And Variable Row Table.png");
                            break;
                        case TablesTreeViewItemType.MultiDimensionalVariableRowAndTypedSheet:
                            builder.Append("VariableDimensionalVariableRow.png");
                            break;
                        case TablesTreeViewItemType.MultiDimensionalAndTypedSheet:
                            builder.Append("VariableDimensionalTable.png");
                            break;
                    }
                }

                // Returns the relative path, for example
                // "/GalveRia.Professional;component/Images/Small/Variable Row Table.png" for a
                // dimension-driven table.
                return builder.ToString();
                
            }

            return String.Empty;
        }

        /// <summary>
        /// Convert the incoming value back into its original form. Not implemented.
        /// </summary>
        /// <param name="value">Unused.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>Unused.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws whenever called, so bindings using this converter cannot write a value back.
            throw new NotImplementedException();
        }

    }
}
