/*
 * Code-behind for the auto-tag grid that turns RadGridView events into calls on the
 * AutoTagPaneViewModel held in the grid's DataContext. New rows come from the view model. Edits to
 * the first two columns are checked for report-label uniqueness and tag-id validity, and row
 * validation rejects blank report labels. Each grid handler returns without acting when the sender
 * or its data context is not of the expected type.
 */
namespace GalveRia.AutoTagPane
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Tagging.Contracts;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Resources = Properties.Resources;

    internal partial class AutoTagPaneView
    {
        public AutoTagPaneView()
        {
            InitializeComponent();
        }

        public AutoTagPaneView(AutoTagPaneViewModel autoTagPaneViewModel) : this()
        {
            DataContext = autoTagPaneViewModel;
        }

        private void GridView_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
        {
            if (!(sender is RadGridView radGridView) || !(radGridView.DataContext is AutoTagPaneViewModel viewModel))
            {
                return;
            }

            // Setting NewObject makes the grid insert the row the view model builds instead of
            // constructing an item itself.
            e.NewObject = viewModel.CreateNewRow();
        }

        private void GridView_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            // The row passes only when it is an AutoTagRowViewModel with a non-blank report label;
            // otherwise it is marked invalid, with the empty-label message attached to the
            // ReportLabel property.
            if (!(sender is RadGridView radGridView) || !(radGridView.DataContext is AutoTagPaneViewModel) ||
                e.Row.DataContext is AutoTagRowViewModel rowViewModel &&
                !string.IsNullOrWhiteSpace(rowViewModel.ReportLabel))
            {
                return;
            }

            var cellResult = new GridViewCellValidationResult
            {
                PropertyName = nameof(AutoTagRowViewModel.ReportLabel),
                ErrorMessage = Properties.Resources.AutoTagPaneReportLabelColumnEmptyLabelErrorMessage
            };

            e.ValidationResults.Add(cellResult);
            e.IsValid = false;
        }

        private void GridView_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            if (e.EditAction != GridViewEditAction.Cancel)
            {
                return;
            }

            // Remove the duplicated user defined errors, because cancel edit calls row validating after cell validating
            e.UserDefinedErrors.Clear();
        }

        private void GridView_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            // Rows that are not in the grid's Items are skipped here, but their report label is
            // still checked by row validation.
            if (!(sender is RadGridView radGridView) ||
                !(radGridView.DataContext is AutoTagPaneViewModel viewModel) ||
                (radGridView.Items.IndexOf(e.Row.DataContext) == -1))
            {
                return;
            }

            var content = e.NewValue?.ToString();
            // An edit that changes only letter case, for example "Revenue" to "revenue", is
            // accepted without further checks. A blank new value always goes on to the checks.
            if (!string.IsNullOrWhiteSpace(content) &&
                content.Equals(e.OldValue?.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Columns are matched by position: the first is treated as the report label and the
            // second as the tag id, so reordering the grid's columns changes which check runs.
            if (e.Cell.Column == radGridView.Columns[0])
            {
                if (!viewModel.IsReportLabelUnique(content))
                {
                    e.IsValid = false;
                    // A blank value is reported as empty rather than as a duplicate.
                    e.ErrorMessage = string.IsNullOrWhiteSpace(content)
                        ? Properties.Resources.AutoTagPaneReportLabelColumnEmptyLabelErrorMessage
                        : Properties.Resources.AutoTagPaneReportLabelColumnNotUniqueLabelErrorMessage;
                }

                return;
            }

            // Any other column, or a tag id that the view model accepts as empty or existing,
            // leaves the cell valid.
            if (e.Cell.Column != radGridView.Columns[1] ||
                viewModel.IsTagIdEmptyOrExisting(content))
            {
                return;
            }

            e.IsValid = false;
            e.ErrorMessage = Properties.Resources.AutoTagPaneTagIdColumnValidationErrorMessage;
        }

        private void OnReportLabelColumnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!(sender is TextBox textBox) || !(DataContext is AutoTagPaneViewModel viewModel))
            {
                return;
            }

            // This clear prevents the parent control contextmenu to be executed
            textBox.ContextMenu.Items.Clear();

            // The rebuilt menu keeps the standard clipboard commands and adds a tag-suggestion
            // item that passes the currently selected text as its command parameter.
            textBox.ContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Cut });
            textBox.ContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            textBox.ContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
            textBox.ContextMenu.Items.Add(
                new MenuItem
                {
                    Header = Properties.Resources.CustomContextMenuContentBuilderSuggestTagsText,
                    Command = viewModel.SuggestTagsCommand,
                    CommandParameter = textBox.SelectedText
                });
        }
    }
}
