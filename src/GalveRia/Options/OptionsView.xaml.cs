/*
 * A WPF user control whose handler initializes its data context, but only when that context is an
 * OptionsViewModel.
 */
namespace GalveRia.Options
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for OptionsView.xaml
	/// </summary>
	public partial class OptionsView : UserControl
	{
		public OptionsView()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			OptionsViewModel viewModel = DataContext as OptionsViewModel;
			// The as cast yields null for an unset or differently typed DataContext, so nothing
			// runs.
			if (viewModel == null)
				return;

			viewModel.Initialize();
		}
	}
}
