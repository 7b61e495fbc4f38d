namespace GalveRia.CustomValidation
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Expressions;
    using Telerik.Windows.Documents.RichTextBoxCommands;

    /// <summary>
    /// Interaction logic for CustomValidationRuleEditorView.xaml
    /// </summary>
    public partial class CustomValidationRuleEditorView : UserControl
    {
        public CustomValidationRuleEditorView()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Event handler to check intercept the paste command and allow only
            // plaintext to preserve code formatting.
            this.ExpressionEditor.OnApplyTemplate();
            // Reaches through the editor's template parts by name, so a template without these
            // parts leaves a null here and the next line throws.
            var expressionNodeEditor = (ExpressionTextBox)this.ExpressionEditor.Template.FindName("PART_ExpressionNodeEditor", this.ExpressionEditor);
            var internalRadRichTextBox = (RadRichTextBox)expressionNodeEditor.Template.FindName("RichTextBox", expressionNodeEditor);
            // Detached before it is attached, so loading the view more than once keeps a single
            // subscription.
            internalRadRichTextBox.CommandExecuting -= this.radRichTextBox_CommandExecuting;
            internalRadRichTextBox.CommandExecuting += this.radRichTextBox_CommandExecuting;

            // Add focus to the name text box
            Keyboard.Focus(this.ExpressionNameTextBox); 
        }

        /// <summary>
        /// https://feedback.telerik.com/Project/128/Feedback/Details/107054-cannot-handle-richtextbox-command-paste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radRichTextBox_CommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Sender is always the inner RadRichTextBox this view subscribed to.
            RadRichTextBox radRichTextBox = (RadRichTextBox)sender;
            if (e.Command is PasteCommand)
            {
                // Cancelling the built-in paste and inserting only the clipboard text keeps
                // formatting out of the expression; an empty clipboard inserts nothing.
                e.Cancel = true;
                radRichTextBox.Insert(Clipboard.GetText());
            }
        }
    }
}
