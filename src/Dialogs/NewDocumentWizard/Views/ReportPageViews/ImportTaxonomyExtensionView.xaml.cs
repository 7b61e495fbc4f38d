using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// Interaction logic for ImportTaxonomyExtensionView.xaml
    /// </summary>
    internal partial class ImportTaxonomyExtensionView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportTaxonomyExtensionView"/> class.
        /// </summary>
        public ImportTaxonomyExtensionView()
        {
            // Loads the XAML and assigns ImportTaxonomyExtensionDocumentPath; the class stays
            // internal to match x:ClassModifier.
            this.InitializeComponent();
        }

        #endregion
    }
}
