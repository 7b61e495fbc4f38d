/*
 * Code-behind for the address configuration view; it moves keyboard focus to the cell address box
 * whenever the cell reference area becomes enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Excel.Address
{
	/// <summary>
	/// Interaction logic for ExcelAddressDataAdaptorConfigurationView.xaml
	/// </summary>
	public partial class ExcelAddressDataAdaptorConfigurationView : UserControl
	{
		public ExcelAddressDataAdaptorConfigurationView()
		{
			this.InitializeComponent();
		}

		private void CellReferenceCell_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// NewValue holds the new enabled state, so disabling the control never moves focus.
			if (System.Convert.ToBoolean(e.NewValue))
			{
				Keyboard.Focus(this.ExcelAddressDataAdaptor_CellReferenceGroupboxGrid_CellAddress_Textbox);
			}
		}
	}
}
