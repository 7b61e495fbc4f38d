/*
 * Picks ErrorStyle for a grid cell only when Field is LastReadValue and the row is a
 * ReportVariableMultiAdaptorRowViewModel whose Status is Fail and whose LastReadValueValid is
 * false. Otherwise it returns null, leaving the cell's default style.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Enums;

namespace Services.ReportVariables
{
    internal class ReportVariableDataAdaptorCellStyleSelector : StyleSelector
    {
        public ReportVariableValidationField Field { get; set; }

        public Style ErrorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is ReportVariableMultiAdaptorRowViewModel
                {
                    Status: DataAdaptorStatus.Fail,
                    LastReadValueValid: false
                } && Field == ReportVariableValidationField.LastReadValue)
            {
                return ErrorStyle;
            }

            return null;
        }

        public enum ReportVariableValidationField
        {
            LastReadValue
        }
    }
}
