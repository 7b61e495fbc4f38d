using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.EntityPageViews
{
    /// <summary>
    /// Interaction logic for EntityView.xaml
    /// </summary>
    public partial class EntityView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityView"/> class.
        /// </summary>
        public EntityView()
        {
            // Loads the XAML; the entity name, country, scheme and identifier fields are null
            // before this.
            this.InitializeComponent();
        }

        #endregion
    }
}
