using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// Interaction logic for TaxonomyExtensionView.xaml
    /// </summary>
    internal partial class TaxonomyExtensionView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxonomyExtensionView"/> class.
        /// </summary>
        public TaxonomyExtensionView()
        {
            // Loads the XAML and assigns TaxonomyExtensionUriTextBox; the class stays internal to
            // match x:ClassModifier.
            this.InitializeComponent();
        }

        #endregion
    }
}
