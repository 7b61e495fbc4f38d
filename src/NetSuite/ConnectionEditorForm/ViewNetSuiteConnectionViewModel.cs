/*
 * Shows an existing connection taken from the parent editor. On construction, it copies the
 * selected connection's name and replaces the account list with only that connection's login
 * account, which it then selects along with the connection's account type.
 */
using System.Linq;
using DataAdaptors.Common.BaseClasses;
using NetSuite.DataConnections;
using NetSuite.Properties;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace NetSuite.ConnectionEditorForm
{
    public sealed class ViewNetSuiteConnectionViewModel : NetSuiteConnectionViewModelBase
    {
        public override string SaveButtonText { get; } = Resources.NetSuiteConnectionEditorViewEditSaveButtonContent;

        public ViewNetSuiteConnectionViewModel(IBusyService busyService, IMessageService messageService, ILoggerFacade logger, ConnectionEditorViewModel parent) 
            : base(busyService, messageService, logger, parent)
        {
            // This runs straight after the base constructor, so the parent's SelectedConnection
            // must already be set. If it is null, Name becomes null and the account list is left
            // untouched.
            LoadForm(Parent.SelectedConnection);
        }

        private void LoadForm(NetSuiteDataConnection connection)
        {
            Name = connection?.Name;
            if(connection != null)
                LoadAccounts(connection);
        }

        /// <summary>
        /// Filling the list before setting SelectedAccount lets FirstOrDefault pick the
        /// connection's own account.
        /// </summary>
        protected override void LoadAccounts(NetSuiteDataConnection connection)
        {
            Accounts.Clear();
            Accounts.Add(connection.LoginAccount);
            SelectedAccount = Accounts.FirstOrDefault();
            SelectedAccountType = connection.AccountType;
        }


    }
}
