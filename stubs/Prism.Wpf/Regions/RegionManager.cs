// Stands in for Prism 6's Prism.Regions (not served by any registry here): what the parts use of
// the region manager, which records the views that the modules name for each region, and the
// RegionName attached property, which fills a ContentControl or ItemsControl with the views
// registered for its name, resolved through the service locator.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;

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

        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, OnRegionNameChanged));

        private readonly Dictionary<string, List<Type>> _viewsByRegion = new Dictionary<string, List<Type>>();

        public static void SetRegionName(DependencyObject target, string value)
            => target.SetValue(RegionNameProperty, value);

        public static string GetRegionName(DependencyObject target)
            => (string)target.GetValue(RegionNameProperty);

        /// <summary>
        /// The element's own (or inherited) region manager holds the registrations; without one,
        /// the container's region manager does.
        /// </summary>
        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var regionName = e.NewValue as string;
            if (string.IsNullOrEmpty(regionName))
                return;

            var regionManager = GetRegionManager(target) as RegionManager
                                ?? ServiceLocator.Current.GetInstance<IRegionManager>() as RegionManager;
            if (regionManager == null || !regionManager._viewsByRegion.TryGetValue(regionName, out var viewTypes))
                return;

            foreach (var viewType in viewTypes)
            {
                var view = ServiceLocator.Current.GetInstance(viewType);
                if (target is ItemsControl itemsControl)
                    itemsControl.Items.Add(view);
                else if (target is ContentControl contentControl && contentControl.Content == null)
                    contentControl.Content = view;
            }
        }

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
