/*
 * Chooses the cell style for a configuration grid row. Only rows whose status is Fail can be
 * marked. For those, the cell's Field decides which validity check on the row runs, and a failed
 * check returns ErrorStyle. Every other case returns null, which leaves the cell with its normal
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Enums;

namespace NetSuite
{
    class NetSuiteDataAdaptorCellStyleSelector : StyleSelector
    {
        public string Field { get; set; }

        public Style ErrorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var rowVm = item as MultiAdaptorConfigurationRowViewModel;

            if (rowVm != null
                && rowVm.Status == DataAdaptorStatus.Fail)
            {
                var fieldCompare = Field;
                // Any field name ending in "Path" is treated as a dimension column but is still
                // checked under its own name; for example, "AccountPath" runs
                // IsDimensionMemberValid("AccountPath").
                if (Field.EndsWith("Path"))
                    fieldCompare = "AllDim";

                switch (fieldCompare)
                {
                    case "AllDim":
                        if(!rowVm.IsDimensionMemberValid(Field))
                            return ErrorStyle;
                        break;
                    // The read value is flagged only once every dimension member is valid, so a
                    // dimension error is not also reported on this cell.
                    case "LastReadValueValid":
                        if (rowVm.AreAllDimensionMembersValid() 
                            && !rowVm.LastReadValueValid)
                            return ErrorStyle;
                        break;
                    case "Connection":
                        if (!rowVm.IsSelectedConnectionValid())
                            return ErrorStyle;
                        break;
                }
            }

            return null;
        }
    }
}
