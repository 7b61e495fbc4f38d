/*
 * Attaching this behavior to a FrameworkElement sets on it the IRegionManager resolved from the
 * global service locator.
 */
using System.Windows;
using System.Windows.Interactivity;
using CommonServiceLocator;
using Prism.Regions;

namespace Presentation.Common.Behaviors
{
    public class GlobalRegionManagerBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            RegionManager.SetRegionManager(AssociatedObject, ServiceLocator.Current.GetInstance<IRegionManager>());
        }
    }
}
