/*
 * Code-behind for the license control that takes over text pastes into the manual license code box
 * and hands them to the view model's paste command. The paste handler is attached in the
 * constructor and detached again in the Unloaded handler.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Services.LicensingService
{
    /// <summary>
    /// Interaction logic for LicenseView.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Needs to Inherit from User Control for CM")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Needs to Inherit from User Control for visualstudio")]
    public partial class LicenseView : UserControl
    {
        public LicenseView()
        {
            InitializeComponent();

            DataObject.AddPastingHandler(LicenseView_LicenseGroupBox_ManualLicenceCode_TextBox, OnPaste);
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // A paste with no text format returns without cancelling, so the default paste
            // behaviour goes ahead.
            var isText = e.SourceDataObject.GetDataPresent(DataFormats.Text, true);
            if (!isText)
            {
                return;
            }

            // Cancelling the built-in paste keeps the raw clipboard text out of the box; the view
            // model sets the code itself after removing dashes.
            e.CancelCommand();
            if (DataContext is LicenseViewModel vm)
            {
                vm.ExecutePasteCommand(null);
            }
        }

        private void LicenseView_UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DataObject.RemovePastingHandler(LicenseView_LicenseGroupBox_ManualLicenceCode_TextBox, OnPaste);
        }
    }
}
