/*
 * Code-behind for the dialog's WPF user control; its constructor only loads the content defined in
 * the XAML markup.
 */
using System.Windows.Controls;

namespace GalveRia.AutoGenerateSuppressionRuleDialog;

/// <summary>
/// Interaction logic for AutoGenerateSuppressionRuleDialogView.xaml
/// </summary>
internal sealed partial class AutoGenerateSuppressionRuleDialogView : UserControl
{
    public AutoGenerateSuppressionRuleDialogView()
    {
        InitializeComponent();
    }
}
