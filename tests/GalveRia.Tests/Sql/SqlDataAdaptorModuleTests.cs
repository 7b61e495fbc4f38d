/*
 * Builds SqlDataAdaptorModule without running its constructor and checks two services it
 * registers: the database creation script generator and the connection string provider. The
 * application services module must initialize first, because the SQL module's settings container
 * field is filled from what that module registered. The services are looked up and called by type
 * name through reflection.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.Serialization;
using DataAdaptors.Common.BaseClasses;
using Polly.Registry;
using Prism.Logging;
using Services.Application;
using Services.Application.Contracts.Settings;
using Sql;
using Sql.Models;
using Unity;
using Xunit;

namespace GalveRia.Tests.Sql
{
    /// <summary>
    /// The SQL Server adaptor's services as SqlDataAdaptorModule registers them, after
    /// ServicesApplicationModule, which gives its settings container. The module's sign-in dialog
    /// names a WPF view, which Mono can't load, so Initialize runs here up to that registration.
    /// No test reaches a server.
    /// </summary>
    public class SqlDataAdaptorModuleTests
    {
        private readonly IUnityContainer _container = new UnityContainer();

        private sealed class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }

        public SqlDataAdaptorModuleTests()
        {
            _container.RegisterInstance<ILoggerFacade>(new Logger());
            _container.RegisterInstance<IPolicyRegistry<string>>(new PolicyRegistry());
            // The same PresentationCore failure as in the application services tests is allowed.
            // The settings container is registered before that point.
            var exception = Record.Exception(() => new ServicesApplicationModule(_container).Initialize());
            Assert.True(exception is null || exception.Message.Contains("PresentationCore"), exception?.ToString());

            // The module as the catalog builds it, but for the data service and the dialog service,
            // which Mono can't give; Initialize stops at the sign-in dialog.
            var module = (SqlDataAdaptorModule)FormatterServices.GetUninitializedObject(typeof(SqlDataAdaptorModule));
            // Container is declared on the base class, so the field is looked up on
            // DataAdaptorModuleBase rather than the derived type.
            typeof(DataAdaptorModuleBase).GetField("Container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(module, _container);
            typeof(SqlDataAdaptorModule).GetField("_applicationSettingsContainer", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(module, _container.Resolve<IApplicationSettingsContainer>());
            // Initialize registers the module's services into _container; a failure while loading
            // the sign-in dialog's PresentationCore is accepted.
            exception = Record.Exception(module.Initialize);
            Assert.True(exception is null || exception.Message.Contains("PresentationCore"), exception?.ToString());
        }

        /// <summary>
        /// With throwOnError true, a wrong name throws from GetType instead of handing null to
        /// Resolve.
        /// </summary>
        private object Resolve(string typeName) =>
            _container.Resolve(typeof(SqlDataAdaptorModule).Assembly.GetType(typeName, true));

        [Fact]
        public void TheDatabaseScriptCreatesTheConfiguredDatabaseWithTheContextTableBeforeTheDataTable()
        {
            var generator = Resolve("Sql.Services.IDatabaseScriptGenerator");
            var script = (string)generator.GetType().GetMethod("Generate").Invoke(generator, null);

            Assert.StartsWith($"CREATE DATABASE [{SqlAppSettings.Current.DefaultDatabaseName}]", script);
            var context = script.IndexOf($"CREATE TABLE [{SqlAppSettings.Current.ContextTableName}]", StringComparison.Ordinal);
            var data = script.IndexOf($"CREATE TABLE [{SqlAppSettings.Current.DataTableName}]", StringComparison.Ordinal);
            // IndexOf gives -1 when a table is missing. So context > 0 proves the context table is
            // present after the database statement, and data > context proves the data table comes
            // after it.
            Assert.True(context > 0 && data > context, script);
            // The data table's foreign key refers to the context table's ID column, so the context
            // table has to exist before it.
            Assert.Contains($"REFERENCES [{SqlAppSettings.Current.ContextTableName}]([ID])", script);
        }

        [Fact]
        public void ASqlServerSignInPutsItsCredentialsInTheConnectionStringAndAWindowsOneDoesNot()
        {
            var provider = Resolve("Sql.Models.ISqlConnectionStringProvider");
            var create = provider.GetType().GetMethod("CreateConnectionString");

            // The builder parses the returned string, so the assertions compare keys, not raw
            // text.
            var sqlServer = new SqlConnectionStringBuilder((string)create.Invoke(provider,
                new object[] { "server", "catalog", AuthenticationMethod.SqlServer, "user", "secret" }));
            var windows = new SqlConnectionStringBuilder((string)create.Invoke(provider,
                new object[] { "server", "catalog", AuthenticationMethod.Windows, "user", "secret" }));

            Assert.Equal(("user", "secret", false), (sqlServer.UserID, sqlServer.Password, sqlServer.IntegratedSecurity));
            // The Windows sign-in drops the given user and password and uses integrated security
            // instead.
            Assert.Equal(("", "", true), (windows.UserID, windows.Password, windows.IntegratedSecurity));
            // The Windows string also asks for a read-only application intent.
            Assert.Equal(ApplicationIntent.ReadOnly, windows.ApplicationIntent);
        }
    }
}
