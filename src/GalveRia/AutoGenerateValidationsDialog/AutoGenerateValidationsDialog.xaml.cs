/*
 * Hosts the auto-generate-validations view model in a WPF window. The container-taking constructor
 * resolves the view model from Unity, stores it in a dependency property so XAML can bind to it,
 * and closes the window when the view model raises RequestClose. The parameterless constructor
 * only loads the XAML and leaves the view model unset.
 */
using System;
using System.Windows;
using Unity;
using Common.Interaction;

namespace GalveRia.AutoGenerateValidationsDialog
{
   public partial class AutoGenerateValidationsDialog : Window
   {
      private IUnityContainer _container;
      /// <summary>
      /// Registered under the name "AutoGenerateValidationsViewModel", which matches the CLR
      /// wrapper below, so bindings and the wrapper read the same value.
      /// </summary>
      public static readonly DependencyProperty AutoGenerateValidationsDialogProperty = DependencyProperty.Register("AutoGenerateValidationsViewModel", typeof(AutoGenerateValidationsViewModel), typeof(AutoGenerateValidationsDialog));

      public AutoGenerateValidationsViewModel AutoGenerateValidationsViewModel
      {
         get { return (AutoGenerateValidationsViewModel)GetValue(AutoGenerateValidationsDialogProperty); }
         set { SetValue(AutoGenerateValidationsDialogProperty, value); }
      }

      public AutoGenerateValidationsDialog()
      {
         InitializeComponent();
      }

      public AutoGenerateValidationsDialog(IUnityContainer container)
          : this()
      {
         _container = container;
         AutoGenerateValidationsViewModel = _container.Resolve<AutoGenerateValidationsViewModel>();
         // The handler keeps this window reachable from the view model until it closes; Close runs
         // on the same window the view model was resolved for.
         AutoGenerateValidationsViewModel.RequestClose += AutoGenerateValidationsViewModel_RequestClose;
      }

      void AutoGenerateValidationsViewModel_RequestClose(object sender, EventArgs e)
      {
         Close();
      }
   }
}
