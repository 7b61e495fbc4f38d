/*
 * Declares a dialog contract that receives dimension info rows, a window title, a message and a
 * custom-dimension flag, and returns a row collection.
 */
using System.Collections.ObjectModel;
using DimensionInfoRowViewModel = Services.DimensionMappingService.DimensionInfoRowViewModel;

namespace Services.Interfaces
{
    public interface IDimensionMappingService
    {
        ObservableCollection<DimensionInfoRowViewModel> ShowDialog(
            ObservableCollection<DimensionInfoRowViewModel> dimensionInfo,
            string windowTitle, string dimensionDialogMappingMessage, bool isACustomDimension);
    }
}
