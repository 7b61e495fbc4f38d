using System;
using System.Windows.Controls;
using System.Windows;
using Common.Enums;

namespace HFM
{
    /// <summary>
    /// Adds style to cells of configuration grid (see <see cref="HFMDataAdaptorConfigurationView"/>), based on the status value (<see cref="DataAdaptorStatus"/>) of row object.
    /// It handles style of cells of the columns specified by consumers by <see cref="Field"/>.
    /// The <see cref="ErrorStyle"/> property can be modified by consumers.
    /// </summary>
    internal class HFMDataAdaptorCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Name of the column to be styled.
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Style to be applied to rows whose status is <see cref="DataAdaptorStatus.Fail"/>.
        /// </summary>
        public Style ErrorStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            MultiAdaptorConfigurationRowViewModel row = item as MultiAdaptorConfigurationRowViewModel;
            if (row != null && row.Status == DataAdaptorStatus.Fail)
            {
                // Every field whose name ends in "Path" is treated as a dimension column and
                // checked by its own name; other fields must match a case exactly.
                switch (Field.EndsWith("Path") ? "AllDim" : Field)
                {
                    case "AllDim":
                        if (!row.IsDimensionMemberValid(Field))
                            return ErrorStyle;
                        break;
                    case "LastReadValueValid":
                        // The last-read value is only flagged once all dimension members are
                        // valid, so a bad dimension is not also reported on this column.
                        if (row.AreAllDimensionMembersValid() && !row.LastReadValueValid)
                            return ErrorStyle;
                        break;
                    case "Connection":
                        if (!row.IsSelectedConnectionValid())
                            return ErrorStyle;
                        break;
                    default:
                        break;
                }
            }
            // A null style leaves the cell with its default look, including for rows whose status
            // is not Error and for any unknown field.
            return null;
        }
    }
}
