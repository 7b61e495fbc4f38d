// Stands in for Telerik UI for WPF (not served by any registry here): the ribbon controls that the
// parts' XAML uses, as plain WPF items controls and buttons.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadRibbonView : ItemsControl
    {
        public static readonly DependencyProperty QuickAccessToolBarProperty =
            DependencyProperty.Register("QuickAccessToolBar", typeof(QuickAccessToolBar), typeof(RadRibbonView));

        public static readonly DependencyProperty ApplicationButtonContentProperty =
            DependencyProperty.Register("ApplicationButtonContent", typeof(object), typeof(RadRibbonView));

        public static readonly DependencyProperty BackstageProperty =
            DependencyProperty.Register("Backstage", typeof(RadRibbonBackstage), typeof(RadRibbonView));

        public static readonly DependencyProperty IsBackstageOpenProperty =
            DependencyProperty.Register("IsBackstageOpen", typeof(bool), typeof(RadRibbonView));

        public QuickAccessToolBar QuickAccessToolBar
        {
            get { return (QuickAccessToolBar)GetValue(QuickAccessToolBarProperty); }
            set { SetValue(QuickAccessToolBarProperty, value); }
        }

        public object ApplicationButtonContent
        {
            get { return GetValue(ApplicationButtonContentProperty); }
            set { SetValue(ApplicationButtonContentProperty, value); }
        }

        public RadRibbonBackstage Backstage
        {
            get { return (RadRibbonBackstage)GetValue(BackstageProperty); }
            set { SetValue(BackstageProperty, value); }
        }

        public bool IsBackstageOpen
        {
            get { return (bool)GetValue(IsBackstageOpenProperty); }
            set { SetValue(IsBackstageOpenProperty, value); }
        }

        // Shown plainly above the ribbon's own items: the application button, which opens and
        // closes the backstage, the quick access tool bar beside it, and the backstage while open.
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var strip = new StackPanel { Orientation = Orientation.Horizontal };
            var applicationButton = new ToggleButton { Content = ApplicationButtonContent };
            applicationButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IsBackstageOpen)) { Source = this, Mode = BindingMode.TwoWay });
            strip.Children.Add(applicationButton);
            if (QuickAccessToolBar != null)
            {
                strip.Children.Add(QuickAccessToolBar);
            }
            Items.Insert(0, strip);
            if (Backstage != null)
            {
                Backstage.SetBinding(VisibilityProperty, new Binding(nameof(IsBackstageOpen)) { Source = this, Converter = new BooleanToVisibilityConverter() });
                Items.Insert(1, Backstage);
            }
        }
    }

    public class QuickAccessToolBar : ItemsControl
    {
        public QuickAccessToolBar()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }

    public class RadRibbonBackstage : RadTabControl
    {
        protected override DependencyObject GetContainerForItemOverride() => new RadRibbonBackstageItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTabItem;
    }

    public class RadRibbonBackstageItem : RadTabItem
    {
        public static readonly DependencyProperty IsSelectableProperty =
            DependencyProperty.Register("IsSelectable", typeof(bool), typeof(RadRibbonBackstageItem), new PropertyMetadata(true));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(RadRibbonBackstageItem));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(RadRibbonBackstageItem));

        public bool IsSelectable
        {
            get { return (bool)GetValue(IsSelectableProperty); }
            set { SetValue(IsSelectableProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        // An item that can't be selected is a button: a click runs its command and the tab stays as it was.
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IsSelectable)
            {
                base.OnMouseLeftButtonDown(e);
                return;
            }

            e.Handled = true;
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }
        }
    }

    public class RadRibbonButton : RadButton
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(RadRibbonButton));

        public static readonly DependencyProperty SmallImageProperty =
            DependencyProperty.Register("SmallImage", typeof(ImageSource), typeof(RadRibbonButton));

        public static readonly DependencyProperty LargeImageProperty =
            DependencyProperty.Register("LargeImage", typeof(ImageSource), typeof(RadRibbonButton));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource SmallImage
        {
            get { return (ImageSource)GetValue(SmallImageProperty); }
            set { SetValue(SmallImageProperty, value); }
        }

        public ImageSource LargeImage
        {
            get { return (ImageSource)GetValue(LargeImageProperty); }
            set { SetValue(LargeImageProperty, value); }
        }
    }

    public class RadRibbonDropDownButton : RadDropDownButton
    {
        public static readonly DependencyProperty KeepOpenProperty =
            DependencyProperty.Register("KeepOpen", typeof(bool), typeof(RadRibbonDropDownButton));

        public bool KeepOpen
        {
            get { return (bool)GetValue(KeepOpenProperty); }
            set { SetValue(KeepOpenProperty, value); }
        }
    }

    public class RadRibbonSplitButton : RadSplitButton
    {
    }
}

namespace Telerik.Windows.Controls.RichTextBoxUI
{
    public partial class RadRichTextBoxRibbonUI : RadRibbonView
    {
    }

    /// <summary>
    /// With no template or default style, this stub draws nothing and never reads
    /// AssociatedRichTextBox, unlike Telerik's status bar, which shows controls for the associated
    /// editor.
    /// </summary>
    public class RadRichTextBoxStatusBar : Control
    {
        public static readonly DependencyProperty AssociatedRichTextBoxProperty =
            DependencyProperty.Register("AssociatedRichTextBox", typeof(RadRichTextBox), typeof(RadRichTextBoxStatusBar));

        public RadRichTextBox AssociatedRichTextBox
        {
            get { return (RadRichTextBox)GetValue(AssociatedRichTextBoxProperty); }
            set { SetValue(AssociatedRichTextBoxProperty, value); }
        }
    }
}

namespace Telerik.Windows.Controls.RichTextBoxUI.ColorPickers
{
    /// <summary>
    /// With no template, this stub shows no drop-down or palette, unlike Telerik's picker, which
    /// lets the user choose a color; NoColorText, AutomaticColor and Image are only stored, and the
    /// color changes only when SelectedColor is set or bound, which raises SelectedColorChanged.
    /// </summary>
    public class HighlightColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(HighlightColorPicker),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public event EventHandler SelectedColorChanged;

        public string NoColorText { get; set; }
        public Color AutomaticColor { get; set; }
        public ImageSource Image { get; set; }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (HighlightColorPicker)d;
            picker.SelectedColorChanged?.Invoke(picker, EventArgs.Empty);
        }
    }
}
