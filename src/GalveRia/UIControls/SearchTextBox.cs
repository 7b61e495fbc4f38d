/*
 * Turns a text box into a search field that reports through two bubbling routed events. OnKeyDown
 * watches Enter and Escape, sets the InputMode dependency property to Search or None, then raises
 * Search or Clear so a containing pane can run or reset its query. ResultsText is a bindable
 * string with an empty default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalveRia.UIControls
{
    /// <summary>
    /// Text box of the taxonomy and data tag panes: Enter raises Search with the text as it
    /// stands, Escape empties the box and raises Clear.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Bubbles up from the box through its ancestors, so a pane can handle Search without
        /// holding a reference to the box.
        /// </summary>
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent(nameof(Search), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public static readonly RoutedEvent ClearEvent =
            EventManager.RegisterRoutedEvent(nameof(Clear), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        /// <summary>
        /// Stays None until the first Enter; Escape sets it back to None.
        /// </summary>
        public static readonly DependencyProperty InputModeProperty =
            DependencyProperty.Register(nameof(InputMode), typeof(InputMode), typeof(SearchTextBox), new PropertyMetadata(InputMode.None));

        public static readonly DependencyProperty ResultsTextProperty =
            DependencyProperty.Register(nameof(ResultsText), typeof(string), typeof(SearchTextBox), new PropertyMetadata(string.Empty));

        public event RoutedEventHandler Search
        {
            add => AddHandler(SearchEvent, value);
            remove => RemoveHandler(SearchEvent, value);
        }

        public event RoutedEventHandler Clear
        {
            add => AddHandler(ClearEvent, value);
            remove => RemoveHandler(ClearEvent, value);
        }

        public InputMode InputMode
        {
            get => (InputMode)GetValue(InputModeProperty);
            set => SetValue(InputModeProperty, value);
        }

        /// <summary>
        /// What the last search found, as the member selectors word it.
        /// </summary>
        public string ResultsText
        {
            get => (string)GetValue(ResultsTextProperty);
            set => SetValue(ResultsTextProperty, value);
        }

        /// <summary>
        /// The base handler runs first, so normal TextBox key handling still happens; keys other
        /// than Enter and Escape pass through unchanged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Enter)
            {
                // The mode is set before the event is raised, so Search handlers already see
                // InputMode.Search.
                InputMode = InputMode.Search;
                RaiseEvent(new RoutedEventArgs(SearchEvent, this));
                // Marks the key handled so the routed KeyDown stops bubbling to ancestors.
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Text is emptied before Clear is raised, so Clear handlers read an empty string.
                Text = string.Empty;
                InputMode = InputMode.None;
                RaiseEvent(new RoutedEventArgs(ClearEvent, this));
                e.Handled = true;
            }
        }
    }
}
