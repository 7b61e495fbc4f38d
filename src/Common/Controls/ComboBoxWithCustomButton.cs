/*
 * Combo box control that exposes a command and a text for a custom button as dependency
 * properties. When the template is applied, it takes the element found under the resource key
 * "CustomButton" and places it in the grid inside the template part "PART_ResizeBorder", under a
 * new auto-height row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Common.Controls
{
    /// <summary>
    ///     Interaction logic for ComboBoxWithCustomButton.xaml
    /// </summary>
    public partial class ComboBoxWithCustomButton
    {
        public static readonly DependencyProperty CustomButtonCommandProperty =
            DependencyProperty.Register(nameof(CustomButtonCommand), typeof(ICommand), typeof(ComboBoxWithCustomButton),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CustomButtonTextProperty =
            DependencyProperty.Register(nameof(CustomButtonText), typeof(string), typeof(ComboBoxWithCustomButton),
                new PropertyMetadata(null));

        public ComboBoxWithCustomButton()
        {
            InitializeComponent();
        }

        public ICommand CustomButtonCommand
        {
            get => (ICommand)GetValue(CustomButtonCommandProperty);
            set => SetValue(CustomButtonCommandProperty, value);
        }

        public string CustomButtonText
        {
            get => (string)GetValue(CustomButtonTextProperty);
            set => SetValue(CustomButtonTextProperty, value);
        }

        /// <summary>
        /// The casts throw if the template lacks "PART_ResizeBorder" or its child is not a Grid.
        /// The Contains check stops a re-applied template from adding the button and a row a second
        /// time. FindResource can hand the same instance to several controls, and an element can
        /// sit in only one panel, so the button is first detached from any panel that holds it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var resizeGrip = (Grid)((Border)GetTemplateChild("PART_ResizeBorder")).Child;
            var customButton = (FrameworkElement)FindResource("CustomButton");

            if (resizeGrip.Children.Contains(customButton))
            {
                return;
            }

            (customButton.Parent as Panel)?.Children.Remove(customButton);
            resizeGrip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            resizeGrip.Children.Add(customButton);
        }
    }
}
