namespace Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Documents.Model;

    /// <summary>
    /// Grid helpers: writing a value back to a row's item through a column's binding, and laying
    /// a grid out as a document table for export.
    /// </summary>
    public static class GridViewHelper
    {
        /// <summary>
        /// Follows the column's binding path from the item down to the last property and sets it;
        /// the value must already be of that property's type.
        /// </summary>
        public static void SetUnderlyingValue(GridViewBoundColumnBase column, object item, object value)
        {
            var path = column.DataMemberBinding.Path.Path.Split('.');
            var owner = path.Take(path.Length - 1)
                            .Aggregate(item, (current, part) => TypeDescriptor.GetProperties(current)[part].GetValue(current));

            TypeDescriptor.GetProperties(owner)[path.Last()].SetValue(owner, value);
        }

        /// <summary>
        /// One table: a header row of the visible bound columns' headers, then a row per item with
        /// the columns' values as text.
        /// </summary>
        public static RadDocument CreateDocument(RadGridView grid)
        {
            var columns = grid.Columns.OfType<GridViewBoundColumnBase>().Where(column => column.IsVisible).ToList();

            var table = new Table();
            table.Rows.Add(CreateRow(columns.Select(column => column.Header)));
            foreach (var item in grid.Items)
            {
                table.Rows.Add(CreateRow(columns.Select(column => column.GetValueForItem(item))));
            }

            var section = new Section();
            section.Blocks.Add(table);

            var document = new RadDocument();
            document.Sections.Add(section);
            return document;
        }

        private static TableRow CreateRow(IEnumerable<object> values)
        {
            var row = new TableRow();
            foreach (var value in values)
            {
                var paragraph = new Paragraph();
                var text = Convert.ToString(value, CultureInfo.CurrentCulture);
                // A document takes no empty spans, so an empty value leaves the paragraph empty.
                if (!string.IsNullOrEmpty(text))
                {
                    paragraph.Inlines.Add(new Span(text));
                }

                var cell = new TableCell();
                cell.Blocks.Add(paragraph);
                row.Cells.Add(cell);
            }

            return row;
        }
    }
}
