/*
 * Backs the form for adding a SQL connection. It creates one fresh connection from the factory
 * when constructed, and both connecting and saving act on that same instance. Saving copies the
 * form's values into the connection, hands it to the parent editor, and then records the last
 * database.
 */
using System.Threading.Tasks;
using Services.Application.Contracts;
using Sql.Models;
using Sql.Properties;
using FluentValidation;
using Sql.Services;
using System;
using Services.Contracts.Data;
using Common.ViewModelInfrastructure;
using System.Windows;
using Common.Interaction;
using Common.Enums;
using Common;
using DataAdaptors.Common.BaseClasses;


namespace Sql.ViewModels
{
    internal sealed class AddSqlDataConnectionViewModel : SqlDataConnectionViewModelBase
    {
        private readonly SqlDataConnection _newConnection;

        public AddSqlDataConnectionViewModel(SqlDataConnectionEditorViewModel parent,
            IBusyService busyService,
            IInteractionDialogService interactionDialogService,
            ISqlDataConnectionFactory sqlDataConnectionFactory,
            Func<SqlDataConnection, SqlLogInViewModel> sqlLogInViewModelFactory)
            : base(parent, busyService, sqlLogInViewModelFactory)
        {
            // The form starts disconnected, with the default name and use-for-all-tables on.
            // Validation then runs at once, so the initial state is checked before the user edits
            // anything.
            Name = Resources.SqlDefaultConnectionName;
            _newConnection = sqlDataConnectionFactory.Create();
            IsDisconnected = true;
            ShouldUseForAllTables = true;

            ValidateAllAsync();
        }

        public override string SaveButtonText { get; } = Resources.SqlConnectionFormAddButtonText;

        protected override async Task DoSaveAsync()
        {
            // The busy token is disposed only when the using block ends, so the busy message
            // covers copying the properties, saving the connection and storing the last database.
            using (GetBusyStateToken(Resources.SqlBusyMessage))
            {
                await SavePropertiesToConnectionAsync(_newConnection);

                Parent.SaveConnection(_newConnection, false);

                SaveLastDatabase();
            }
        }

        protected override async Task DoConnectAsync()
        {
           await ConnectInternal(_newConnection);
        }

        protected override IValidator GetValidator()
        {
            return new SqlDataConnectionViewModelValidator();
        }
    }
}
