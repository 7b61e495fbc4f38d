/*
 * Hosts one value editor, chosen by DataType through a content template, and keeps the numeric
 * editor's text in step with the bound Value. Each change to Value runs TryUpdateNumericString.
 * That method passes the string through StringHelper.TryFormatDecimalString for the
 * ApplicationFormatInfo culture and strips group separators. The result goes to NumericText unless
 * NumericText already stands for the same number in an accepted form. On load the control focuses
 * the editor for its DataType, found by name inside the selected template. When it loses focus, a
 * numeric Value that differs from NumericText is set back to NumericText. Loaded and LostFocus are
 * attached through WeakEventManager.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common;
using Common.Helpers;
using Common.TelerikExtensions;
using Data.Enums;
using DevExpress.Xpf.RichEdit;
using JetBrains.Annotations;
using Telerik.Windows.Controls;
using TaxonomyData;

namespace Controls
{
    /// <summary>
    /// An editor control for values in an element instance
    /// </summary>
    internal partial class ValueEditorControl
    {
        public static readonly DependencyProperty DataTypeProperty = DependencyProperty.Register("DataType", typeof(DataType), typeof(ValueEditorControl), new PropertyMetadata(default(DataType)));
        /// <summary>
        /// The collection in this metadata is one instance, shared by every control that never sets
        /// Items.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(ObservableCollection<EnumMember>), typeof(ValueEditorControl), new PropertyMetadata(new ObservableCollection<EnumMember>()));
        public static readonly DependencyProperty EnumValueProperty = DependencyProperty.Register("EnumValue", typeof(EnumMember), typeof(ValueEditorControl), new PropertyMetadata(new EnumMember(string.Empty, string.Empty)));
        /// <summary>
        /// Each change to Value runs OnValueChanged, which may rewrite NumericText.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(ValueEditorControl), new PropertyMetadata(string.Empty, OnValueChanged));

        /// <summary>
        /// Defines whether the string representation of the value is an error.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(ValueEditorControl), new PropertyMetadata(true));
        /// <summary>
        /// Text for the numeric editor: written from Value in OnValueChanged, and copied back into
        /// Value in OnLostFocus.
        /// </summary>
        public static readonly DependencyProperty NumericTextProperty = DependencyProperty.Register("NumericText", typeof(string), typeof(ValueEditorControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty InvariantCultureValueProperty = DependencyProperty.Register(nameof(InvariantCultureValue), typeof(string), typeof(ValueEditorControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty DecimalSeparatorProperty = DependencyProperty.Register(nameof(DecimalSeparator), typeof(string), typeof(ValueEditorControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsDPMDocumentProperty = DependencyProperty.Register(nameof(IsDPMDocument), typeof(bool), typeof(ValueEditorControl), new PropertyMetadata(false));

        /// <summary>
        /// Culture name passed to new CultureInfo in TryUpdateNumericString on every Value change;
        /// a name CultureInfo does not know throws there.
        /// </summary>
        public static readonly DependencyProperty ApplicationFormatInfoProperty = DependencyProperty.Register("ApplicationFormatInfo", typeof(string), typeof(ValueEditorControl), new PropertyMetadata("en-GB"));

        [NotNull]
        public DataType DataType
        {
            get { return (DataType)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        [NotNull]
        public ObservableCollection<EnumMember> Items
        {
            get { return (ObservableCollection<EnumMember>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        [NotNull]
        public EnumMember EnumValue
        {
            get { return (EnumMember)GetValue(EnumValueProperty); }
            set { SetValue(EnumValueProperty, value); }
        }

        [NotNull]
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public string NumericText
        {
            get { return (string)GetValue(NumericTextProperty); }
            set { SetValue(NumericTextProperty, value); }
        }

        public string InvariantCultureValue
        {
            get { return (string)GetValue(InvariantCultureValueProperty); }
            set { SetValue(InvariantCultureValueProperty, value); }
        }

        public string DecimalSeparator
        {
            get { return (string)GetValue(DecimalSeparatorProperty); }
            set { SetValue(DecimalSeparatorProperty, value); }
        }

        public bool IsDPMDocument
        {
            get { return (bool)GetValue(IsDPMDocumentProperty); }
            set { SetValue(IsDPMDocumentProperty, value); }
        }

        public string ApplicationFormatInfo
        {
            get { return (string)GetValue(ApplicationFormatInfoProperty); }
            set { SetValue(ApplicationFormatInfoProperty, value); }
        }

        public ValueEditorControl()
        {
            InitializeComponent();

            // Comes from the UI culture of the thread that creates the control, independent of
            // ApplicationFormatInfo.
            DecimalSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;

            // Both handlers receive the control itself as sender; the weak manager keeps the
            // subscription from holding the control alive.
            WeakEventManager<ValueEditorControl, RoutedEventArgs>.AddHandler(this, nameof(Loaded), OnLoaded);
            WeakEventManager<ValueEditorControl, RoutedEventArgs>.AddHandler(this, nameof(LostFocus), OnLostFocus);
        }

        public void SetKeyboardFocus()
        {
            // Each case looks up a named part inside the current template; if the part is missing,
            // nothing gets focus. Any other data type does nothing.
            switch (DataType)
            {
                case DataType.Date:
                    var datePicker = TryGetControl<RadDatePicker>("_dateValue");
                    datePicker?.Focus();
                    break;
                case DataType.Numeric:
                    var numericEditor = TryGetControl<TextBox>("_numericValue");
                    if (numericEditor != null)
                    {
                        numericEditor.ForceCursor = true;
                        numericEditor.Focus();
                        // Selecting all lets the next keystroke replace the whole number.
                        numericEditor.SelectAll();
                    }

                    break;
                case DataType.Enumeration:
                    var comboBoxEditor = TryGetControl<RadComboBox>("_enumValue");
                    comboBoxEditor?.Focus();
                    break;
                case DataType.Text:
                    var textEditor = TryGetControl<TextBox>("_txtValue");
                    if (textEditor != null)
                    {
                        textEditor.Focus();
                        textEditor.SelectAll();
                    }

                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Ensures that the focus is set to the value editor when it changes from disabled to enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            if (!isEnabled)
            {
                return;
            }

            // The sender is tried as TextBox, then RadComboBox, then RadDatePicker; any other type
            // is ignored.
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
                return;
            }

            var comboBox = sender as RadComboBox;
            if (comboBox != null)
            {
                comboBox.Focus();
                return;
            }

            var dateBox = sender as RadDatePicker;
            dateBox?.Focus();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = (ValueEditorControl)d;
            var newValue = (string)e.NewValue;
            // False means NumericText already matches the new value, so it is left alone.
            if (!sender.TryUpdateNumericString(newValue, out string updatedString))
            {
                return;
            }

            // Don't update the control if it is unecessary
            if (sender.NumericText == updatedString)
            {
                return;
            }

            sender.NumericText = updatedString;
        }

        [CanBeNull]
        private T TryGetControl<T>([NotNull] string controlName) where T : Control
        {
            // Finds the ContentPresenter under valueEditorContent and asks its selector for the
            // template again, so that FindName can resolve the named part in that presenter's
            // template instance.
            var contentPresenter = valueEditorContent.TryFindVisualChild<ContentPresenter>();
            var dataTemplate = contentPresenter?.ContentTemplateSelector.SelectTemplate(contentPresenter.Content, null);

            try
            {
                // Any exception from the lookup gives null, the same as a part of another type.
                return dataTemplate?.FindName(controlName, contentPresenter) as T;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true if the value has the required format, and should commit to document
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryUpdateNumericString(string value, out string updatedString)
        {
            updatedString = value;
            // Built fresh from ApplicationFormatInfo on each call.
            var appCulture = new CultureInfo(ApplicationFormatInfo);
            // Used only to parse the current NumericText. It allows a sign at either end and a
            // decimal point but no group separators, unlike NumberStyles.Number, which is used for
            // the incoming value.
            const NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint;

            // Update string
            updatedString = StringHelper.TryFormatDecimalString(value, ApplicationFormatInfo, out var finalString) ? finalString : updatedString;
            // Strips group separators, e.g. under en-GB "1,234.5" becomes "1234.5". The result
            // below is false only when NumericText and the value parse to the same number and
            // NumericText equals the stripped string, or that string plus the decimal separator.
            // Take NumericText "12." with value "12", and suppose updatedString stays "12": the
            // result is false, so the trailing separator being typed is kept.
            updatedString = updatedString.Replace(appCulture.NumberFormat.NumberGroupSeparator, string.Empty);

            // Evaluate the commit value
            return !decimal.TryParse(NumericText, style, appCulture, out var numericText) ||
                   !decimal.TryParse(value, NumberStyles.Number, appCulture, out var valueNumber) ||
                   numericText != valueNumber || // Only commit if we have no numeric value (e.g. empty), or the text has changed at NumericText
                   (!Equals(NumericText, updatedString) && !Equals(NumericText, updatedString + appCulture.NumberFormat.NumberDecimalSeparator)); // Never commit if the updatedString has changed (e.g. "." vs "0"), or the text ends in the dec. separator
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var dataEditor = sender as ValueEditorControl;
            if (dataEditor == null)
            {
                return;
            }

            // Runs once the template has been applied on load, so the named parts can be found.
            dataEditor.SetKeyboardFocus();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var dataEditor = sender as ValueEditorControl;
            if (dataEditor == null)
            {
                return;
            }

            // Only numeric editors are reset; text, date and enumeration values are left as they
            // are.
            if (dataEditor.DataType != DataType.Numeric || dataEditor.Value == dataEditor.NumericText)
            {
                return;
            }

            // Ensure the value is reset if it was not committed to the document adaptor
            dataEditor.Value = dataEditor.NumericText;
        }
    }
}
