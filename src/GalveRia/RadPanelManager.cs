using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Common.Navigation;
using Telerik.Windows.Controls;

namespace GalveRia
{
    /// <summary>
    /// The shell's panel manager: panels registered by name are brought forward on request. A pane
    /// is shown and selected; any other element takes the focus.
    /// </summary>
    public sealed class RadPanelManager : IPanelManager
    {
        private readonly Dictionary<string, DependencyObject> _panels = new Dictionary<string, DependencyObject>();

        public void RegisterPanel(DependencyObject panel, string name)
        {
            _panels[name] = panel;
        }

        public Task ActivatePanelAsync(string panelName)
        {
            if (_panels.TryGetValue(panelName, out var panel))
            {
                if (panel is RadPane pane)
                {
                    pane.IsHidden = false;
                    pane.IsSelected = true;
                }
                else
                {
                    (panel as UIElement)?.Focus();
                }
            }
            return Task.CompletedTask;
        }
    }
}
