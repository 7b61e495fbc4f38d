namespace Services.CalculationAdaptor
{
    using System.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Expressions;
    using Telerik.Windows.Documents.RichTextBoxCommands;

    /// <summary>
    /// Interaction logic for <see cref="CalculationDataAdaptorConfigurationView" />.
    /// </summary>
    public partial class CalculationDataAdaptorConfigurationView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationDataAdaptorConfigurationView" /> class.
        /// </summary>
        public CalculationDataAdaptorConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// UserControl - at loaded event gets loaded the calculation RichExpressionEditor and attached CommandExecuting event.
        /// </summary>
        /// <param name="sender">UserControl - CalculationDataAdaptorConfigurationView</param>
        /// <param name="e">Caller RoutedEventArgs like OriginalSource, Source from UIElement</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Forces the editor template to apply now, so the named template parts below exist
            // even if the control has not rendered yet.
            ExpressionEditor.OnApplyTemplate();
            // The template part names must match the Telerik control templates; a renamed part
            // makes FindName return null and the cast or the next line throw.
            var richTextBoxNodeEditorControl = (ExpressionTextBox)ExpressionEditor.Template.FindName("PART_ExpressionNodeEditor", ExpressionEditor);
            var richTextBoxInput = (RadRichTextBox)richTextBoxNodeEditorControl.Template.FindName("RichTextBox", richTextBoxNodeEditorControl);
            // The handler is detached before it is attached, so a view that is unloaded and loaded
            // again keeps a single subscription.
            richTextBoxInput.CommandExecuting -= radRichTextBox_CommandExecuting;
            richTextBoxInput.CommandExecuting += radRichTextBox_CommandExecuting;
        }

        /// <summary>
        /// RichTextBox paste commands will be cancelled and the clipboard text is inserted as plain text instead.
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="e">Command executing event arguments</param>
        private void radRichTextBox_CommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            var richTextBox = (RadRichTextBox)sender;

            // Only paste is intercepted; every other rich text command runs unchanged.
            if (e.Command is PasteCommand)
            {
                // cancel the paste command of the rich text box
                e.Cancel = true;

                // perform the same operation (with line breaks support) without firing the event again
                richTextBox.Insert(Clipboard.GetText());
            }
        }
    }
}
