/*
 * Chooses the cell style for one grid column, named by Field, for each row. A row whose connection
 * lacks the dimension named by Field gets DisabledStyle. Otherwise, a row whose Status is Fail
 * gets ErrorStyle when that dimension's IsValid entry is false. Null, returned for every other
 * case and for items that aren't rows, leaves the grid's default cell style.
 */
using Common.Enums;
using Common.Extensions;
using OneStream.Models;

using System.Windows;
using System.Windows.Controls;

namespace OneStream.MultiDataAdaptorConfiguration
{
    internal sealed class DataAdaptorCellStyleSelector : StyleSelector
    {
        public string Field { get; set; }        
        public Style ErrorStyle { get; set; }
        public Style DisabledStyle { get; set; }
        
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MultiAdaptorConfigurationRowViewModel row)
            {
                // HasDimension is false both for a name that isn't a dimension and for a dimension
                // the connection lacks, so either kind of column is shown disabled.
                if (!row.HasDimension(Field))
                    return DisabledStyle;
                if (row.Status == DataAdaptorStatus.Fail)
                {
                    if (OneStreamDimension.TryByName(Field).Match(out OneStreamDimension dimension))
                    {
                        if (row.IsDimensionValid(dimension.Name))
                            return null;
                        else
                            return ErrorStyle;
                    }
                    else if (Field == "LastReadValue")
                    {
                        if (!row.LastReadValueValid)
                            return ErrorStyle;
                    }
                }
            }
            return null;
        }
    }
}
