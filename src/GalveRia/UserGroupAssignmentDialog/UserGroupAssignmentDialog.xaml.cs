/*
 * Hosts the user and group assignment editor as a dialog whose view model comes from the Unity
 * container. The container constructor first runs the parameterless one so the XAML is loaded,
 * then resolves the view model and stores it in a dependency property for binding; the container
 * also supplies the view model's enterprise and message services. Pressing Escape closes the
 * window held in DataContext, and a close-request handler closes the dialog itself.
 */
using Unity;
using System;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Common.ViewModelInfrastructure;
using System.Windows.Input;
using Common.Enums;

namespace GalveRia.UserGroupAssignmentDialog
{
    public partial class UserGroupAssignmentDialog
    {

        public UserGroupAssignmentDialog()
        {
            this.InitializeComponent();
        }
        #region Members
        private IUnityContainer _container;

        #endregion

        #region Dependency Properties
        /// <summary>
        /// Registered without metadata, so the value stays null when only the parameterless
        /// constructor is used.
        /// </summary>
        public static readonly System.Windows.DependencyProperty UserGroupAssignmentViewModelProperty = 
                                                                 System.Windows.DependencyProperty.Register("UserGroupAssignmentViewModel",
                                                                                                            typeof(UserGroupAssignmentViewModel), 
                                                                                                            typeof(UserGroupAssignmentDialog));

        public UserGroupAssignmentViewModel UserGroupAssignmentViewModel
        {
            get { return (UserGroupAssignmentViewModel)GetValue(UserGroupAssignmentViewModelProperty); }
            set { SetValue(UserGroupAssignmentViewModelProperty, value); }
        }
        #endregion

        public UserGroupAssignmentDialog(IUnityContainer container)
            : this()
        {
            _container = container;
            UserGroupAssignmentViewModel = _container.Resolve<UserGroupAssignmentViewModel>();

        }

        private void Window_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
                (this.DataContext as System.Windows.Window).Close();
        }

        /// <summary>
        /// Ignores its arguments and closes this dialog.
        /// </summary>
        internal void UserGroupAssignmentViewModel_RequestClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }

}
