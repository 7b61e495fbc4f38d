// Stands in for Prism 6's Prism.Regions (not served by any registry here): what the parts use of
// the region manager, which records the views that the modules name for each region.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private readonly Dictionary<string, List<Type>> _viewsByRegion = new Dictionary<string, List<Type>>();

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
            => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target)
            => (IRegionManager)target.GetValue(RegionManagerProperty);

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (string.IsNullOrEmpty(regionName))
                throw new ArgumentException("A region needs a name.", nameof(regionName));
            if (viewType == null)
                throw new ArgumentNullException(nameof(viewType));

            if (!_viewsByRegion.TryGetValue(regionName, out var views))
                _viewsByRegion[regionName] = views = new List<Type>();
            views.Add(viewType);
            return this;
        }
    }
}
