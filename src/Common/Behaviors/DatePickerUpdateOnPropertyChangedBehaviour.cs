/*
 * Keeps a RadDatePicker's SelectedValue in step with its typed text rather than waiting for the
 * picker to commit it. A successful parse is pushed into SelectedValue at once. Blank text,
 * whether seen during parsing or after any key release, resets SelectedValue to null. Handlers are
 * hooked on attach and unhooked on detach.
 */
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Common.Behaviors
{
    public class DatePickerUpdateOnPropertyChangedBehaviour : System.Windows.Interactivity.Behavior<RadDatePicker>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ParseExact = true;
            AssociatedObject.ParseDateTimeValue += ParseDateTimeValue;
            AssociatedObject.KeyUp += KeyUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ParseDateTimeValue -= ParseDateTimeValue;
            AssociatedObject.KeyUp -= KeyUp;
        }

        private void ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            if (string.IsNullOrWhiteSpace(args.TextToParse))
            {
                AssociatedObject.SelectedValue = null;
            }

            if (args.IsParsingSuccessful)
            {
                AssociatedObject.SelectedValue = args.Result;
            }
        }

        private void KeyUp(object sender, KeyEventArgs e)
        {
            // Checking on every key release catches text deleted by typing, so the value clears
            // without waiting for a parse.
            SetSelectedValueNullIfEmptyDateTimeText();
        }

        private void SetSelectedValueNullIfEmptyDateTimeText()
        {
            if (string.IsNullOrWhiteSpace(AssociatedObject.CurrentDateTimeText))
            {
                AssociatedObject.SelectedValue = null;
            }
        }
    }
}
