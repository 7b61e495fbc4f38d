namespace Essbase.EssbaseConnectionForm
{
    /// <summary>
    /// Interaction logic for EssbaseConnectionView.xaml
    /// </summary>
    public partial class EssbaseConnectionView
    {
        /// <summary>
        /// Bindings in the XAML resolve against the DataContext, so the view model must be set from
        /// outside for any field to work.
        /// </summary>
        public EssbaseConnectionView()
        {
            InitializeComponent();
        }
    }
}
