namespace GalveRia.DataConnectionManager
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Interaction logic for DataConnectionManagerView.xaml
    /// </summary>
    public partial class DataConnectionManagerView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="DataConnectionManagerView" /> class.
        /// </summary>
        public DataConnectionManagerView()
        {
            // Builds the busy indicator, tab control and close button; the DataContextChanged
            // handler it wires up is what triggers Initialise on the view model.
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Handles the DataContextChanged event of the DataConnectionManagerView_UserControl control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data. </param>
        private void DataConnectionManagerView_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Initialise runs on every change of DataContext to a DataConnectionManagerViewModel,
            // rebuilding the tabs each time; a null or other DataContext is ignored.
            if (this.DataContext is DataConnectionManagerViewModel dataContext)
            {
                dataContext.Initialise();
            }
        }

        /// <summary>
        ///   Handles the PreviewSelectionChanged event of the DataConnectionManagerView_StackPanel_TabControl control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="RadSelectionChangedEventArgs" /> instance containing the event data. </param>
        private void DataConnectionManagerView_StackPanel_TabControl_PreviewSelectionChanged(object sender, RadSelectionChangedEventArgs e)
        {
            // A missing or foreign DataContext counts as not editing, so tab switching stays
            // allowed.
            bool isInEditingMode = (this.DataContext as DataConnectionManagerViewModel)?.ConnectionViewModels.Any(v => v.IsInEditingMode) ?? false;
            if (isInEditingMode)
            {
                // Handling the preview event cancels the tab switch, keeping the user on a
                // connection that is still being edited.
                e.Handled = true;
            }
        }
        #endregion
    }
}
