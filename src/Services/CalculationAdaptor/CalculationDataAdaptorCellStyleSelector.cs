/*
 * Chooses the style for a calculation adaptor grid cell. It returns ErrorStyle only for an
 * Unvalidated row whose configured Field is invalid, and otherwise null so the default style
 * applies. A last read value is flagged only while the rule expression is valid, so a row with a
 * bad rule is marked in the rule column alone.
 */
using Common.Enums;
using System.Windows;
using System.Windows.Controls;

namespace Services.CalculationAdaptor
{
    public class CalculationDataAdaptorCellStyleSelector : StyleSelector
    {
        public enum CalculationAdaptorValidationField
        {
            LastReadValue,
            RuleExpression
        }

        /// <summary>
        /// Set per column to say which validity flag that column's cells reflect.
        /// </summary>
        public CalculationAdaptorValidationField Field { get; set; }
        public Style ErrorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var viewModel = item as CalculationMultiAdaptorRowViewModel;

            if (viewModel != null)
            {
                if (viewModel.Status == DataAdaptorStatus.Unvalidated)
                {
                    switch (Field)
                    {
                        case CalculationAdaptorValidationField.LastReadValue:
                            if (viewModel.RuleExpressionValid && !viewModel.LastReadValueValid)
                            {
                                return ErrorStyle;
                            }
                            break;
                        case CalculationAdaptorValidationField.RuleExpression:
                            if (!viewModel.RuleExpressionValid)
                            {
                                return ErrorStyle;
                            }
                            break;
                    }
                }
            }

            return null;
        }
    }
}
