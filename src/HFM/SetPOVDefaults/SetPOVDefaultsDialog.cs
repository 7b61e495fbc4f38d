/*
 * Hosts the POV defaults view model in a modal WPF window. Initialise resolves the view model from
 * the Unity container and listens for its close request, then LoadInfo fills its member lists. The
 * view model's set or cancel result becomes the dialog result.
 */
using Data;
using CommonServiceLocator;
using Unity;
using Unity.Resolution;
using System;
using System.Windows;

namespace HFM.SetPOVDefaults
{
  public partial class SetPOVDefaultsDialog : Window
  {
    public static readonly DependencyProperty SetPOVDefaultsViewModelProperty = DependencyProperty.Register(nameof (SetPOVDefaultsViewModel), typeof (SetPOVDefaultsViewModel), typeof (SetPOVDefaultsDialog));
    private IUnityContainer _container;

    public SetPOVDefaultsViewModel SetPOVDefaultsViewModel
    {
      get
      {
        return (SetPOVDefaultsViewModel) this.GetValue(SetPOVDefaultsDialog.SetPOVDefaultsViewModelProperty);
      }
      set
      {
        this.SetValue(SetPOVDefaultsDialog.SetPOVDefaultsViewModelProperty, value);
      }
    }

    public SetPOVDefaultsDialog()
    {
      this.InitializeComponent();
    }

    internal void SetPOVDefaultsViewModel_RequestClose(object sender, RequestCloseEventArgs e)
    {
      // True from the set command and false from cancel; the ShowDialog caller reads this.
      this.DialogResult = e.Value;
      this.Close();
    }

    internal void Initialise()
    {
      this._container = ServiceLocator.Current.GetInstance<IUnityContainer>();
      this.SetPOVDefaultsViewModel = this._container.Resolve<SetPOVDefaultsViewModel>(Array.Empty<ResolverOverride>());
      // A weak subscription keeps the view model's event from holding this window alive after it
      // closes.
      WeakEventManager<SetPOVDefaultsViewModel, RequestCloseEventArgs>.AddHandler(this.SetPOVDefaultsViewModel, "RequestClose", new EventHandler<RequestCloseEventArgs>(this.SetPOVDefaultsViewModel_RequestClose));
    }

    internal bool LoadInfo()
    {
      return this.SetPOVDefaultsViewModel.LoadInformation();
    }
  }
}
