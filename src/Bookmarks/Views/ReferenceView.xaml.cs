/*
 * Code-behind for a reference user control whose only work is loading the content defined in its
 * XAML; it sets no data context.
 */
using System.Windows.Controls;

namespace Bookmarks.Views
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view.")]
    internal sealed partial class ReferenceView : UserControl
    {
        public ReferenceView()
        {
            this.InitializeComponent();
            }
        }
}
