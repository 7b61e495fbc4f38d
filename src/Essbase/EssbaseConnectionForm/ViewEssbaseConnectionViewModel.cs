/*
 * Shows an existing connection in the form: on construction it copies the parent's selected
 * connection into the fields, fills each list with only that connection's own server, application
 * and database, sets the disconnected state from the connection, and then validates everything.
 */
using Essbase.Data;
using Essbase.Data.Exceptions;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace Essbase.EssbaseConnectionForm
{
    public class ViewEssbaseConnectionViewModel : EssbaseConnectionViewModelBase
    {
        // CTOR

        public ViewEssbaseConnectionViewModel( EssbaseConnectionEditorViewModel parent,
                                               IMessageService messageService,
                                               IBusyService busyService  )

            : base( parent, messageService, busyService )
        {
            // Loads from the parent's current selection, which may be null.
            LoadForm( Parent.SelectedConnection );
        }

        private void LoadForm( EssbaseDataConnection connection )
        {
            // With a null connection these become null, leaving validation to flag the empty
            // fields.
            Name                         = connection?.Name;
            Url                          = connection?.URL;
            DoesAllowDuplicateMembers    = connection?.DoesAllowDuplicateMemberNames ?? false;

            LoadServers( connection );
            LoadApplications( connection );
            LoadDatabases( connection );
            LoadPovDefaults( connection );

            // A null connection compares unequal to ConnectionClosed, so IsDisconnected ends up
            // false.
            IsDisconnected = connection?.ConnectionState == Enums.EssbaseConnectionState.ConnectionClosed;

            // Runs after all fields and lists are filled, so rules that read Servers, Applications
            // and Databases see the loaded values; it is not awaited.
            ValidateAllAsync();
        }

        // ABSTRACT METHODS

        protected override void LoadServers( EssbaseDataConnection connection )
        {
            // Cleared first so a null connection leaves an empty list.
            Servers.Clear();

            if ( connection == null )
            {
                return;
            }
            
            // The list holds just the connection's own server, which is then selected through the
            // validating setter.
            Servers.Add( connection.Server );
             
            SelectedServer = connection.Server;
        }

        protected override void LoadApplications(EssbaseDataConnection connection)
        {
            Applications.Clear();
            if (connection == null)
            {
                return;
            }

            // The application and the database both come from parsing the same CubeName; each list
            // gets that single entry, which is then selected.
            var applicationName = CubeInfo.Parse( connection.CubeName ).Application;
            Applications.Add( applicationName );
            SelectedApplication = applicationName;
        }

        protected override void LoadDatabases(EssbaseDataConnection connection)
        {
            Databases.Clear();
            if (connection == null)
            {
                return;
            }

            var databaseName = CubeInfo.Parse( connection.CubeName ).Database;
            Databases.Add( databaseName );
            SelectedDatabase = databaseName;
        }

        // SAVE BUTTON TEXT

        public override string SaveButtonText { get; } = Properties.Resources.EssbaseConnectionEditorFormSaveButtonContent;
    }
}
