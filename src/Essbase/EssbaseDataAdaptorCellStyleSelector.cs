/*
 * Gives a grid cell the error style only when its row is a configuration row with Fail status.
 * Fields beginning with "Dim" are checked through the row's other-dimension validity, and
 * LastReadValue through its read-value flag; every other case returns null and keeps the default
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Enums;

namespace Essbase
{
    /// <summary>
    /// Selects the style for cells in multi-row dependency details grid view.
    /// based on the current validity of the cell's value.
    /// </summary>
    internal class EssbaseDataAdaptorCellStyleSelector : StyleSelector
    {
        public string Field { get; set; }

        public Style ErrorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var viewModel = item as EssbaseMultiAdaptorConfigurationRowViewModel;
            if (viewModel != null && viewModel.Status == DataAdaptorStatus.Fail)
            {
                var target = Field;
                // Field must be set before a failing row is styled. A name such as "Dim2" is
                // routed to the AllDim case, but the original name is still what gets passed to
                // IsOtherDimensionMemberValid.
                if (Field.StartsWith("Dim"))
                {
                    target = "AllDim";
                }

                switch (target)
                {
                    case "AllDim":
                        if (!viewModel.IsOtherDimensionMemberValid(Field))
                        {
                            return ErrorStyle;
                        }

                        break;
                    case "LastReadValue":
                        if (!viewModel.LastReadValueValid)
                        {
                            return ErrorStyle;
                        }

                        break;
                }
            }

            return null;
        }
    }
}
