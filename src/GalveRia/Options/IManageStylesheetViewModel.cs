/*
 * Exposes commands that export and load a stylesheet, so a view can bind to them.
 */
using System.Windows.Input;

namespace GalveRia.Options
{
    internal interface IManageStylesheetViewModel
    {
        ICommand ExportStylesheetCommand { get; }
        ICommand LoadStylesheetCommand { get; }
    }
}
