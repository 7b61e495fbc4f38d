/*
 * Gives a Telerik data column a stretched text box editor nudged 1 unit right, and reads values
 * back as the editor's raw text. UpdateSourceWithEditorValue finds the binding set locally on the
 * editing box's Text. It pushes the text to the source, then turns the WPF validation errors into
 * strings. An empty list means either no binding was found or no errors were raised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Controls
{
    /// <summary>
    /// Extends the Telerik GridViewDataColumn with a text box editor whose UpdateSourceWithEditorValue
    /// pushes the editor's text through its binding and returns the resulting validation errors.
    /// </summary>
    internal sealed class CustomGridViewTextBoxColumn : GridViewDataColumn
    {
        public CustomGridViewTextBoxColumn()
        {
            EditorStyle = new Style(typeof(TextBox))
            {
                Setters =
                {
                    new Setter { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch },
                    new Setter { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch },
                },
            };
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var control = base.CreateCellEditElement(cell, dataItem);

            var margin = control.Margin;

            // Only the left margin grows, e.g. a zero margin becomes (1,0,0,0).
            margin.Left += 1;

            control.Margin = margin;

            return control;
        }
        
        public override IList<string> UpdateSourceWithEditorValue(GridViewCell gridViewCell)
        {
            var result = new List<string>();

            // A non-TextBox editor, or a Text that is not bound locally (for instance set directly
            // or bound by a style), gives a null expression and an empty list.
            var element = gridViewCell.GetEditingElement() as TextBox;
            var value = element?.ReadLocalValue(TextBox.TextProperty) as BindingExpression;

            if (value == null)
            {
                return result;
            }

            // UpdateSource must run first, because the errors read next come from the validation
            // run during this push.
            value.UpdateSource();

            result.AddRange(System.Windows.Controls.Validation.GetErrors(element).Select(error => error.ErrorContent.ToString()));

            return result;
        }

        public override object GetNewValueFromEditor(object editor)
        {
            // Returns null when the editor is not a TextBox.
            return (editor as TextBox)?.Text;
        }
    }
}
