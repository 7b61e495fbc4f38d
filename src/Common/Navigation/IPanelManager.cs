/*
 * Panels are registered under a name and later activated by that name, asynchronously.
 */
using System.Threading.Tasks;
using System.Windows;

namespace Common.Navigation
{
    public interface IPanelManager
    {
        void RegisterPanel(DependencyObject panel, string name);
        Task ActivatePanelAsync(string panelName);
    }
}
