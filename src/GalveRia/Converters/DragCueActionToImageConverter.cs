/*
 * Turns a drag cue action into an image path. The value's string form is converted to
 * TaxonomyViewDragCueAction, and a switch picks either a pack URI into the Telerik rich text box
 * assembly or a path into the GalveRia.Professional images. Any value with no case falls back to
 * the error symbol, and conversion runs one way only.
 */
using System;
using System.Globalization;
using Common.Converters;
using Common.Helpers;
using Data;

namespace GalveRia.Converters
{
    internal sealed class DragCueActionToImageConverter : ValueConverterBase<DragCueActionToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value skips parsing and leaves the action empty, which lands on the error
            // symbol below; any other value is handled through its ToString text.
            TaxonomyViewDragCueAction? dragCueAction = value == null ? (TaxonomyViewDragCueAction?)null : value.ToString().ToEnum<TaxonomyViewDragCueAction>();

            if (dragCueAction.HasValue)
            {
                switch (dragCueAction.Value)
                {
                    case TaxonomyViewDragCueAction.ReplaceText:
                        return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/FontProperties.png";

                    case TaxonomyViewDragCueAction.Split:
                        return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/ParagraphProperties.png";

                    case TaxonomyViewDragCueAction.TableInsertColumnAfter:
                        return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/SelectTableCell.png";

                    // Both row insert positions share the row selection icon.
                    case TaxonomyViewDragCueAction.TableInsertRowBefore:
                    case TaxonomyViewDragCueAction.TableInsertRowAfter:
                        return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/SelectTableRow.png";

                    case TaxonomyViewDragCueAction.Tagging:
                        return "/GalveRia.Professional;component/Images/Small/Barcode Add.png";
                }
            }

            // Reached for a null value and for any action without a case above.
            return "/GalveRia.Professional;component/Images/Small/Symbol Error.png";
        }

        /// <summary>
        /// Returns null; no action is rebuilt from an image path.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
