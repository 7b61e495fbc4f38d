/*
 * Replaces the distinct values shown in each column's filter popup with a list capped at the count
 * read from the shared application settings. This keeps a column with many different values from
 * filling the popup.
 */
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Common.Behaviors
{
    public class LimitFilterDistinctValuesBehavior : Behavior<RadGridView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DistinctValuesLoading += OnDistinctValuesLoading;
        }

        private void OnDistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            e.ItemsSource = AssociatedObject.GetDistinctValues(e.Column, true, CustomAppSettingsSectionBase<CommonAppSettings>.Current.GridFilteringDistinctValuesMaxNumber);
        }
    }
}
