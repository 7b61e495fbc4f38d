using Unity;
using System;
using System.Collections.Generic;
using Common.Extensions;
using Telerik.Windows.Controls;
using System.Windows.Input;
using Common.ViewModelInfrastructure;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.ComponentModel;
using Common.Enums;
using System.Linq;
using Services.Application.Contracts.MessageService;
using Services;
using System.Net.NetworkInformation;
using Kent.Boogaart.HelperTrinity.Extensions;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace GalveRia.UserGroupAssignmentDialog
{   
    /// <summary>
    /// Holds the users and groups assigned to a document, each checked against the directory of the
    /// machine's domain before it is listed.
    /// </summary>
    public class UserGroupAssignmentViewModel:ViewModel
    {

        #region Events
        public event EventHandler<EventArgs> FocusUserTextBox;
        #endregion
        #region Members
        private IUnityContainer _container;
        private EnterpriseWindowsService _enterpriseService;
        private IMessageService _messageService;
        private string _userOrGroupName;
        private ObservableCollection<UserInfo> _userGroups;
        private CollectionViewSource _userGroupsCollection;
        /// <summary>
        /// Kept as a control reference because Delete reads the list box's multi-selection, which
        /// is not bound.
        /// </summary>
        private RadListBox _radUserGroupsListBox;

        #endregion
        #region Properties

        /// <summary>
        /// emulates the fluent validation interface on the model view
        /// </summary>
        public bool FormIsValid
        {
            get
            {
                return true;
            }
        }
       
   
        /// <summary>
        /// User group name - enterd in the add/delete textbox
        /// </summary>
        public string UserOrGroupName
        {
            get { return _userOrGroupName; }
            set 
            { 
                _userOrGroupName = value;
                OnPropertyChanged("UserOrGroupName");
            }
        }

        /// <summary>
        /// observable collection  - user/user group assignments
        /// </summary>
        public ObservableCollection<UserInfo> UserGroups
        {
            get { return _userGroups; }
            set 
            { 
                _userGroups = value;
                OnPropertyChanged("UserGroups");
            }
        }

        /// <summary>
        /// collectionviewsource user user groups
        /// </summary>
        public CollectionViewSource UserGroupsCollection
        {
            get { return _userGroupsCollection; }
            set 
            { 
                _userGroupsCollection = value;
                OnPropertyChanged("UserGroupsCollection");
               
            }
        }

        /// <summary>
        /// Rad list box containing the user / user group assignments
        /// </summary>
        public RadListBox RadUserGroupsListBox
        {
            get { return _radUserGroupsListBox; }
            set 
            { 
                _radUserGroupsListBox = value;
                OnPropertyChanged("RadUserGroupsListBox");
            }
        }

        #endregion
        #region Commands
        public ICommand AddCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        #endregion

        public UserGroupAssignmentViewModel(IUnityContainer container,EnterpriseWindowsService enterpriseService,IMessageService msgService )
        {            
                this._container = container;
                this._enterpriseService = enterpriseService;
                this._messageService = msgService;

                // CanExecute is re-evaluated through CommandManager, which OnPropertyChanged
                // prompts when the entered name changes.
                AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
                DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);

                UserOrGroupName = string.Empty;
                // The view source is created before UserGroups so that setting UserGroups can
                // configure grouping and sorting on it.
                UserGroupsCollection = new CollectionViewSource();
                UserGroups = new ObservableCollection<UserInfo>();          
        }

        /// <summary>
        /// Can the Add Command execute
        /// </summary>
        /// <param name="param"></param>
        /// <returns>true/false</returns>
        public bool CanExecuteAddCommand(object param)
        {
            // Add needs a non-empty name; whitespace alone passes and goes to the directory
            // lookup.
            return (!string.IsNullOrEmpty(UserOrGroupName)) && (UserGroups != null);
        }

        /// <summary>
        /// Execute the Add Command
        /// </summary>
        /// <param name="param"></param>
        public void ExecuteAddCommand(object param)
        {
            //If the value enterd in the userOrGroupName is already there in the collection show a warning
            if(UserGroups.Any(us=>string.Equals(us.SamAccountName,this.UserOrGroupName,StringComparison.OrdinalIgnoreCase) || string.Equals(us.Name,this.UserOrGroupName,StringComparison.OrdinalIgnoreCase))==false)
            {
                string ntdomain = GetDomain();
                //Check if this is a valid user or group
                Data.UserInfo validUserOrUserGroup = this._enterpriseService.FindThisUserOrUserGroupInActiveDirectory(ntdomain, this.UserOrGroupName);                  
                if (validUserOrUserGroup.UserOrGroupFoundInActiveDirectory)
                {
                    //Valid user - Add it for future proccessing.
                    this._userGroups.Add(new UserInfo((validUserOrUserGroup.IsAUser==true?Properties.Resources.UserGroupAssignmentViewModelUserText:Properties.Resources.UserGroupAssignmentViewModelUserGroupText), validUserOrUserGroup.SAMAccountName,validUserOrUserGroup.DisplayName, DataAdaptorStatus.Pass));
                    UserOrGroupName = string.Empty;//Clear the textbox.
                    OnPropertyChanged("UserGroups");
                }
                else
                {
                    //invalid user.Show error message and return
                    this._messageService.ShowError(string.Format(Properties.Resources.UserGroupAssignmentViewModelUserGroupDoesnotExistMessage, this.UserOrGroupName),
                                                   Properties.Resources.UserGroupAssignmentViewModelUserGroupDoesnotExistMessageCaption);
                }
            }
            else
            { //Trying to enter a duplicate user - Message already there in the collection
                this._messageService.ShowWarning(string.Format(Properties.Resources.UserGroupAssignmentViewModelUserAlreadyExistsMessage, this.UserOrGroupName));
            }
            //Focus the cursor on the UserOrGroupName TextBox textbox.
            FocusUserTextBox.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Get the active directory domain from the IP networking environment - IPGlobalProperties.getipGlobalProperties
        /// </summary>
        /// <returns></returns>
        private string GetDomain()
        {
            //IPGlobalProperties returns the machine's DNS/MEtBios domain -
            //The requirement for this implementation is to search for users and usergroups in that domain.
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            return properties.DomainName;
        }

        /// <summary>
        /// Can the Delete command execute
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool CanExecuteDeleteCommand(object param)
        {
            // Delete needs at least one selected item, and the list box must already be attached
            // by the view.
            return (RadUserGroupsListBox!=null) && (RadUserGroupsListBox.SelectedItems.Count>0);
        }

        /// <summary>
        /// Do the delete.Delete the selected users from the user group collection
        /// </summary>
        /// <param name="param"></param>
        public void ExecuteDeleteCommand(object param)
        {
            // The selection is copied first because removing items changes SelectedItems during
            // iteration.
            List<UserInfo> selectedUsers = new List<UserInfo>();
            selectedUsers.AddRange(RadUserGroupsListBox.SelectedItems.Cast<UserInfo>());
            foreach (var vm in selectedUsers)
            {
                this._userGroups.Remove(vm);
            }
            OnPropertyChanged("UserGroups");
        }

        #region OnPropertyChanged
        /// <summary>
        /// Changing the name requeries the commands. Changing UserGroups re-points the view source,
        /// groups it by Type and sorts it by DisplayLabel. Clearing the descriptions first stops
        /// repeat calls from stacking them.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "UserOrGroupName": CommandManager.InvalidateRequerySuggested();
                    break;
                case "UserGroups":
                    if (UserGroups != null && UserGroupsCollection != null)
                    {
                        this._userGroupsCollection.Source = this._userGroups;
                        this._userGroupsCollection.GroupDescriptions.Clear();
                        this._userGroupsCollection.GroupDescriptions.Add(new PropertyGroupDescription(UserInfo.PropertyNames.TypePropertyName));
                        this._userGroupsCollection.SortDescriptions.Clear();
                        this._userGroupsCollection.SortDescriptions.Add(new SortDescription(UserInfo.PropertyNames.DisplayLabelPropertyName, ListSortDirection.Ascending));
                        UserGroupsCollection.View.Refresh();
                        // Raised so the list box rebinds to the reconfigured view.
                        OnPropertyChanged("UserGroupsCollection");
                    }
                    break;
            }
            base.OnPropertyChanged(e);
        }
        #endregion

        #region Set, Get List
        /// <summary>
        /// Initialize the User Group listbox using the list of user groups passed in the userGroupsCollection.
        /// </summary>
        /// <param name="userGroupsCollection"></param>
        internal void SetUserGroups(List<string> userGroupsCollection)
        {

            if (userGroupsCollection != null)
            {
                // The backing fields are set directly, so no change handling runs until the single
                // notification after the loop.
                _userGroups = new ObservableCollection<UserInfo>();
                _userGroupsCollection = new CollectionViewSource();
                foreach (string name in userGroupsCollection)
                {
                    UserInfo userInfo = new UserInfo(string.Empty,name,string.Empty,DataAdaptorStatus.Unvalidated);
                    // One directory lookup per name, and the domain is read again on each
                    // iteration.
                    Data.UserInfo validUserOrUserGroup = this._enterpriseService.FindThisUserOrUserGroupInActiveDirectory(GetDomain(),name);
                    if (validUserOrUserGroup.UserOrGroupFoundInActiveDirectory)
                    {
                        userInfo.Status = DataAdaptorStatus.Pass;
                        userInfo.Type = validUserOrUserGroup.IsAUser == true ? Properties.Resources.UserGroupAssignmentViewModelUserText : Properties.Resources.UserGroupAssignmentViewModelUserGroupText;
                        userInfo.Name = validUserOrUserGroup.DisplayName;
                        userInfo.SamAccountName = validUserOrUserGroup.SAMAccountName;
                    }
                    else
                    {
                        userInfo.Type = Properties.Resources.UserGroupAssignmentViewModelInvalidUserGroupType;
                        userInfo.Status =  DataAdaptorStatus.Fail;
                    }                  
                    this._userGroups.Add(userInfo);
                }            
                OnPropertyChanged("UserGroups");               
            }
        }

        /// <summary>
        /// Returns a list of user/user groups from the User Group Assignment listbox.
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<string> GetUserGroups()
        {
            List<string> returnValue = new List<string>();
         
            if (UserGroups != null && UserGroups.Count > 0)
            {
                UserGroups.ToList().ForEach((inf) =>                 
                                                {
                                                    returnValue.Add(inf.SamAccountName);                                                    
                                                });               
            }
            return returnValue;
        }
        #endregion

    }

    /// <summary>
    /// User group information - User Group information
    /// </summary>
    public class UserInfo
    {
        public string Type { get; set; }
        public string SamAccountName { get; set; }
        public string Name { get; set; }

        public class PropertyNames
        {
            public const string TypePropertyName = "Type";
            public const string DisplayLabelPropertyName = "DisplayLabel";
        }

        /// <summary>
        /// Found entries show "account (display name)", missing ones show the account name plus a
        /// not-found marker. An Unvalidated status gives an empty label.
        /// </summary>
        public string DisplayLabel
        {

            get
            {
                string displayLabel = string.Empty;
                switch (Status)
                {
                    case DataAdaptorStatus.Pass:
                        displayLabel = string.Format("{0} ({1})",this.SamAccountName,this.Name);
                        break;
                    case DataAdaptorStatus.Fail:
                        displayLabel = string.Format("{0} {1}", this.SamAccountName, Properties.Resources.UserAssignmentViewModelUserNotFoundType);
                        break;
                    default:
                        break;
                }
                return displayLabel;
            }
            
           
        }
        public DataAdaptorStatus Status { get; set; }
        public UserInfo(string type, string samAccountName, string name,DataAdaptorStatus status)
        {
            this.Type = type;
            this.Name = name;
            this.Status = status;
            this.SamAccountName = samAccountName;
        }
    }
}
