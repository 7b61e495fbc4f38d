// Stands in for Prism 6's Prism.Mvvm.ViewModelLocator (not served by any registry here): a view
// marked AutoWireViewModel gets, as its DataContext, the view model its name leads to.
using System;
using System.ComponentModel;
using System.Windows;
using CommonServiceLocator;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                new PropertyMetadata(false, OnAutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || DesignerProperties.GetIsInDesignMode(d) || !(d is FrameworkElement view))
                return;

            var viewModelType = FindViewModelType(view.GetType());
            if (viewModelType == null)
                return;

            view.DataContext = ServiceLocator.IsLocationProviderSet
                ? ServiceLocator.Current.GetInstance(viewModelType)
                : Activator.CreateInstance(viewModelType);
        }

        /// <summary>
        /// A.Views.XView leads to A.ViewModels.XViewModel, and A.X to A.XViewModel.
        /// </summary>
        private static Type FindViewModelType(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
