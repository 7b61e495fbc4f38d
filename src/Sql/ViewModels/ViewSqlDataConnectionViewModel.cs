/*
 * Form view model for showing an existing SQL connection. It hands the parent editor, the busy
 * service and the log-in factory to its base, then initializes from the parent's selected
 * connection.
 */
using System;
using Services.Application.Contracts;
using Sql.Models;
using Resources = Sql.Properties.Resources;

namespace Sql.ViewModels
{
    internal sealed class ViewSqlDataConnectionViewModel : SqlDataConnectionViewModelBase
    {
        /// <summary>
        /// The label is read from resources once, when the instance is created.
        /// </summary>
        public override string SaveButtonText { get; } = Resources.SqlConnectionFormSaveButtonText;

        public ViewSqlDataConnectionViewModel(
            SqlDataConnectionEditorViewModel parent,
            IBusyService busyService,
            IInteractionDialogService interactionDialogService,
            Func<SqlDataConnection, SqlLogInViewModel> sqlLogInViewModelFactory)
            : base(
                parent,
                busyService,
                sqlLogInViewModelFactory)
        {
            Initialize(Parent.SelectedConnection);
        }
    }
}
