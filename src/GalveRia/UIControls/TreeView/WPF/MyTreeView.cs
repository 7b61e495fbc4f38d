using System.ComponentModel;
using System.Windows;

namespace GalveRia.UIControls.TreeView.WPF
{
    /// <summary>
    /// Tree view whose selected item can be set from a binding, not only read, and whose items
    /// can be shown sorted.
    /// </summary>
    public class MyTreeView : System.Windows.Controls.TreeView
    {
        public new static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(MyTreeView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SortedProperty =
            DependencyProperty.Register(nameof(Sorted), typeof(bool), typeof(MyTreeView),
                new PropertyMetadata(false, (d, e) => ((MyTreeView)d).ApplySorting()));

        public new object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool Sorted
        {
            get => (bool)GetValue(SortedProperty);
            set => SetValue(SortedProperty, value);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectedItem = e.NewValue;
        }

        private void ApplySorting()
        {
            // An empty property name sorts the items by themselves, so they need to be comparable.
            Items.SortDescriptions.Clear();
            if (Sorted)
            {
                Items.SortDescriptions.Add(new SortDescription(string.Empty, ListSortDirection.Ascending));
            }
        }
    }
}
