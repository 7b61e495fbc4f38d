/*
 * Code-behind for the print preview view, which hosts a Telerik RadRichTextBox exposed as Editor.
 * When a PrintPreviewViewModel becomes the DataContext, the view links itself to that model and
 * loads the model's report document into the editor. Print queue failures raised by editor
 * commands are shown as a warning message.
 */
using System.Windows;
using CommonServiceLocator;
using Unity;
using Services.Application.Contracts.MessageService;

namespace Services.Export.PrintPreview
{
    /// <summary>
    /// Interaction logic for PrintPreviewView.xaml
    /// </summary>
    public partial class PrintPreviewView : IPrintPreview
    {
        private readonly IUnityContainer _container;
        private readonly IMessageService _messageService;

        public Telerik.Windows.Controls.RadRichTextBox Editor => PrintPreviewView_RadRichTextBox;

        public PrintPreviewView()
        {
            InitializeComponent();
            // The constructor takes no parameters, so services are resolved from the Unity
            // container held by the global service locator.
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            _messageService = _container.Resolve<IMessageService>();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewmodel = DataContext as PrintPreviewViewModel;
            if (viewmodel != null)
            {
                // Setting View copies the model's ShowOrHideComments into the editor, so that flag
                // must be set before the DataContext is assigned.
                viewmodel.View = this;
                PrintPreviewView_RadRichTextBox.UILayersBuilder = new NoTableResizeLayerBuilder();
                PrintPreviewView_RadRichTextBox.Document = viewmodel.ReportDocument;
                PrintPreviewView_RadRichTextBox.Document.CaretPosition.MoveToFirstPositionInDocument();
                PrintPreviewView_RadRichTextBox.CommandError += radRichTextBox1_CommandError;
            }
        }

        private void radRichTextBox1_CommandError(object sender, Telerik.Windows.Documents.RichTextBoxCommands.CommandErrorEventArgs e)
        {
            // Any other command error is ignored by this handler; only print queue failures
            // produce the two-part warning.
            if (e.Exception is System.Printing.PrintQueueException)
            {
                var msg = new System.Text.StringBuilder();
                msg.AppendLine(Properties.Resources.PrintPreviewViewModelPrintQueueExceptionMessage1);
                msg.AppendLine();
                msg.Append(Properties.Resources.PrintPreviewViewModelPrintQueueExceptionMessage2);

                _messageService.ShowWarning(msg.ToString());
            }
        }
    }
}
