/*
 * Holds a list of user group names across runs of the user group assignment dialog. Callers set it
 * with SetUserGroups, Execute hands it to the dialog and then replaces it with the dialog's
 * result, and GetUserGroups returns it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using Common.ViewModelInfrastructure;
using GalveRia.UserGroupAssignmentDialog;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
	public class ShowUserGroupAssignmentDialogCommand : Command
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShowUserGroupAssignmentDialogCommand));
		private Unity.IUnityContainer _container;
		private ApplicationMenuViewModel _avm;

		/// <summary>
		/// Null until SetUserGroups or Execute assigns it; Execute passes whatever it holds, null
		/// included, to the dialog.
		/// </summary>
		private List<string> _userGroups;

		public ShowUserGroupAssignmentDialogCommand(Unity.IUnityContainer container, ApplicationMenuViewModel avm)
		{
			_container = container;
			_avm = avm;
		}

		public override bool CanExecute(object parameter)
		{
			return (!_avm.IsInWindowClosingProcess);
		}

		public override void Execute(object parameter)
		{
			_log.Info("Show 'Workflow - User groups assignment' Dialog");
            var userGroupAssignmentDialog = _container.Resolve<UserGroupAssignmentDialog.UserGroupAssignmentDialog>();
            userGroupAssignmentDialog.Owner = Application.Current.MainWindow;
			userGroupAssignmentDialog.UserGroupAssignmentViewModel.SetUserGroups(_userGroups);
			userGroupAssignmentDialog.ShowDialog();
			// ToList makes a new list, so a list returned earlier by GetUserGroups no longer
			// tracks the stored one.
			_userGroups = userGroupAssignmentDialog.UserGroupAssignmentViewModel.GetUserGroups().ToList();
		}

		internal void SetUserGroups(List<string> userGroups)
		{
			_userGroups = new List<string>();
			// The caller's own list is stored, so later changes the caller makes to it are seen
			// here.
			_userGroups = userGroups;
		}

		internal List<string> GetUserGroups()
		{
			// Returns the stored instance, not a copy.
			return _userGroups;
		}
	}
}
