/*
 * Backs the editor where users add, view, edit and test EssbaseDataConnection entries, supplying
 * connection-specific behaviour to the shared credentials-based editor base through its overrides.
 * The constructor stores the injected services and form factories, loads the URL history from
 * application settings into AvailableUrls and then loads the view form. Logins go through
 * EstablishConnectionAsync, which opens the server connection on a worker thread and flags unsaved
 * changes on success. The test-run overrides open each connection, warn when its fingerprint no
 * longer matches and report how many passed, while two commands clear the stored URL history and
 * open the parameter-configuration dialog.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.Collections;
using Common.Events;
using Common.Extensions;
using Common.Interaction;
using Data;
using Data.Enums;
using Data.Events;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Essbase.ConfigureParameters;
using Essbase.Data;
using Essbase.EssbaseConnectionForm;
using Essbase.SettingsDialog;
using EnsureThat;
using static Essbase.Enums;
using GalaSoft.MvvmLight.CommandWpf;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;
using Prism.Regions;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;
using MessageBox=System.Windows.MessageBox;
using Properties = Essbase.Properties;


#endregion

namespace Essbase
{
   public sealed class EssbaseConnectionEditorViewModel : CredentialsBasedConnectionEditorViewModelBase<EssbaseDataConnection>
   {
      #region Constructors and Destructors

      public EssbaseConnectionEditorViewModel(IDataService dataService,
         IMappingService mappingService,
         IMessageService messageService,
         IDocumentEditorState documentEditorState,
         IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
         IInteractionDialogService interactionDialogService,
         IEssbaseConfigurationProvider essbaseConfigurationProvider,
         IBusyService busyService,
         Func<EssbaseConnectionEditorViewModel, AddEssbaseConnectionViewModel> addFormFactory,
         Func<EssbaseConnectionEditorViewModel, EditEssbaseConnectionViewModel> editFormFactory,
         Func<EssbaseConnectionEditorViewModel, ViewEssbaseConnectionViewModel> viewFormFactory,
         ILoggerFacade loggerFacade)
         : base(busyService: busyService, documentEditorState: documentEditorState, logger: loggerFacade, dataService: dataService, mappingService: mappingService, messageService: messageService)
      {
         // Header is get-only, so the icon and text set here stay fixed for the life of the
         // editor.
         Header = new ConnectionEditorHeaderInfo
                  {
                     Icon = "pack://application:,,,/GalveRia.Essbase;component/Images/Essbase16.png",
                     Text = Properties.Resources.EssbaseConnectionEditorViewModelHeaderText
                  };

         // Seeds the URL drop-down from the persisted comma-separated history; GetAvailableUrls
         // shows how the setting is split.
         AvailableUrls = new SyncObservableCollection<string>(GetAvailableUrls());

         // Read once at construction, so a later change to the app setting does not reach an
         // editor that is already open.
         DoesAllowUserConfiguration = EssbaseAppSettings.Current.AllowUserConfiguration;

         Ensure.That(interactionDialogService, "interactionDialogService").IsNotNull();
         Ensure.That(essbaseDataConnectionFactory, "essbaseDataConnectionFactory").IsNotNull();
         Ensure.That(addFormFactory, "addFormFactory").IsNotNull();
         Ensure.That(editFormFactory, "editFormFactory").IsNotNull();
         Ensure.That(viewFormFactory, "viewFormFactory").IsNotNull();

         _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
         _interactionDialogService = interactionDialogService;
         _essbaseConfigurationProvider = essbaseConfigurationProvider;
         _addFormFactory = addFormFactory;
         _editFormFactory = editFormFactory;
         _viewFormFactory = viewFormFactory;

         ClearURLHistoryCommand = new RelayCommand(DoClearUrlHistory);
         ShowSettingsCommand = new RelayCommand(DoShowSettings);

         // Called only after every factory field is assigned; the CreateViewForm override below
         // reads _viewFormFactory.
         LoadViewForm();
      }


      #endregion

      #region Public Properties

      public override ConnectionEditorHeaderInfo Header { get; }

      public SyncObservableCollection<string> AvailableUrls { get; }

      public bool DoesAllowUserConfiguration { get; }

      public ICommand ClearURLHistoryCommand { get; }

      public ICommand ShowSettingsCommand { get; }


      /// <summary>
      /// Clears the history in both places: the persisted setting is blanked and saved, so
      /// GetAvailableUrls yields nothing next time, and the bound collection is emptied so the open
      /// drop-down updates at once.
      /// </summary>
      private void DoClearUrlHistory()
      {
         Logger.Debug("Essbase - Clear URL History");
         Properties.Settings.Default.EssbaseURLs = string.Empty;
         Properties.Settings.Default.Save();
         AvailableUrls.Clear();
      }

      private void DoShowSettings()
      {
         // The interaction request is looked up by the dialog type's full name, which is the key
         // it has to be registered under in the interaction dialog service.
         InteractionRequest<Confirmation<ConfigureParametersDialogViewModel>> request = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<ConfigureParametersDialogViewModel>>>(typeof(ConfigureParametersDialog).FullName);

         // A fresh dialog view model is built each time the command runs, wrapping the shared
         // configuration provider.
         var confirmation = new Confirmation<ConfigureParametersDialogViewModel> { Title = Properties.Resources.ConfigureParametersDialogTitle, Content = new ConfigureParametersDialogViewModel(_essbaseConfigurationProvider) };

         request.Raise(confirmation);
      }

      #endregion

      #region From base class

      /// <summary>
      /// Each of the three form overrides forwards to the factory given to the constructor, handing
      /// it this editor instance.
      /// </summary>
      protected override Object CreateAddForm()
      {
         return _addFormFactory(this);
      }


      protected override Object CreateViewForm()
      {
         return _viewFormFactory(this);
      }


      protected override Object CreateEditForm()
      {
         return _editFormFactory(this);
      }


      /// <summary>
      /// Returns the current login info without logging in again when the connection already counts
      /// as established (see IsConnectionEstablished) or already carries a fingerprint; otherwise
      /// it logs in and returns the connection's updated login info.
      /// </summary>
      protected override async Task<UserLoginInfo> EstablishConnectionAsync(EssbaseDataConnection connection,
         BusyState busyState)
      {
         if (IsConnectionEstablished(connection) ||
             !String.IsNullOrWhiteSpace(connection.FingerPrint))
            return connection.LoginInfo;

         //don't store in volatile memory now
         connection.ClearCachedPassword();

         // Resets the cancel flag so that a cancel from an earlier login attempt does not stop
         // this one.
         connection.LoginInfo.IsCancelledLoggingProcess = false;

         // Task.Run runs the open call on a thread-pool thread, and the await resumes once it
         // finishes; the Reload loading type differs from the ReloadFingerPrintMatched type used
         // when testing.
         await Task.Run(() => connection.OpenConnectionToServer(MetadataLoadingType.Reload, true, busyState));

         //if login was completed successfully
         if (IsConnectionEstablished(connection))
            AreAnyChangesMade = true;

         return connection.LoginInfo;
      }


      /// <summary>
      /// Converts the generic connection through the factory before adding it, so the editor's list
      /// holds the typed connection.
      /// </summary>
      protected override void AddConnection(IGenericDataConnection genericDataConnection)
      {
         EssbaseDataConnection connection = _essbaseDataConnectionFactory.FromGenericConnection(genericDataConnection);
         Connections.Add(connection);
      }


      protected override IEnumerable<MappingIdentifierType> GetMappingTypes()
      {
          return EssbaseDataAdaptor.MappingTypes;
      }

      /// <summary>
      /// Delegates to the base test run and passes each connection's URL as the selected value.
      /// </summary>
      protected override void TestConnections(bool isExternalCall)
      {
         base.TestConnections(isExternalCall, c => c.URL);
      }


      protected override string GetTestConnectionMessage(EssbaseDataConnection connection)
      {
         return String.Format(Properties.Resources.EssbaseConnectionEditorViewModelDownloadingMetadataForConnectionMessage, connection.Name);
      }


      /// <summary>
      /// Used during a test run: metadata is refreshed first, and the connection is then opened
      /// with the ReloadFingerPrintMatched loading type.
      /// </summary>
      protected override void OpenConnection(EssbaseDataConnection connection,
         UserLoginInfo loginInfo,
         BusyState busyState)
      {
         connection.RefreshMetadata();
         connection.OpenConnectionToServer(MetadataLoadingType.ReloadFingerPrintMatched, true, busyState);
      }


      /// <summary>
      /// Does nothing when the configured fingerprint still matches. Otherwise it publishes a
      /// warning notification in the Connection category that names the connection, so a mismatch
      /// is reported without failing the test.
      /// </summary>
      protected override void CheckOpenedConnection(EssbaseDataConnection connection)
      {
         if (connection.DoesConfigFingerPrintMatched(connection.FingerPrint))
            return;

         DomainEvents.Raise(new SendUserNotificationMessagesEvent(new MessageItem
                                                                  {
                                                                     Status = MessageItemStatusEnum.Warning,
                                                                     Category = MessageCategoryType.Connection,
                                                                     Date = DateTime.Now,
                                                                     Message = String.Format(Properties.Resources.ConnectionEditorViewModelConnFromTemplateAndCustomDimChangedMessage, connection.Name)
                                                                  }));
      }


      /// <summary>
      /// A connection passes only when its state is ConnectionOpen; unlike IsConnectionEstablished,
      /// a fingerprint-only mismatch does not count here.
      /// </summary>
      protected override bool IsTestPassedConnection(EssbaseDataConnection connection)
      {
         return connection.ConnectionState == EssbaseConnectionState.ConnectionOpen;
      }


      protected override void ShowTestConnectionsMessage()
      {
         // The summary counts connections by metadata status Pass rather than through
         // IsTestPassedConnection; for example, 2 passing out of 5 connections fills the message
         // with 2 and 5.
         int isTestPassedConnectionCount = Connections.Count(c => c.ConnectionMetadataStatus == EssbaseConnectionStatus.Pass);

         MessageService.ShowInformation(String.Format(Properties.Resources.EssbaseConnectionEditorViewModelConnectionsAlreadyEstablishedMessage,
                                                      isTestPassedConnectionCount,
                                                      Connections.Count));
      }

      #endregion

      #region Infrastructure
      /// <summary>
      /// The configuration provider is handed to each settings dialog, and the three factories
      /// build the add, edit and view forms.
      /// </summary>
      private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;
      private readonly IInteractionDialogService _interactionDialogService;
      private readonly IEssbaseConfigurationProvider _essbaseConfigurationProvider;
      private readonly Func<EssbaseConnectionEditorViewModel, AddEssbaseConnectionViewModel> _addFormFactory;
      private readonly Func<EssbaseConnectionEditorViewModel, EditEssbaseConnectionViewModel> _editFormFactory;
      private readonly Func<EssbaseConnectionEditorViewModel, ViewEssbaseConnectionViewModel> _viewFormFactory;


      /// <summary>
      /// Splits the saved history on commas with no trimming or de-duplication: "a,b" gives two
      /// entries, "a, b" keeps the leading space on the second, and a null, empty or
      /// whitespace-only setting gives an empty sequence.
      /// </summary>
      private static IEnumerable<string> GetAvailableUrls()
      {
         string availableUrls = Properties.Settings.Default.EssbaseURLs ?? String.Empty;

         if (!String.IsNullOrWhiteSpace(availableUrls))
         {
            return availableUrls.Split(',');
         }

         return Enumerable.Empty<string>();
      }


      /// <summary>
      /// Counts a connection as logged in when it is open or when its metadata status is
      /// FingerPrintMismatchOnly. EstablishConnectionAsync uses this both to skip a login and to
      /// decide whether to mark changes.
      /// </summary>
      private static bool IsConnectionEstablished(EssbaseDataConnection connection)
      {
         return connection.ConnectionState == EssbaseConnectionState.ConnectionOpen ||
                connection.ConnectionMetadataStatus == EssbaseConnectionStatus.FingerPrintMismatchOnly;
      }

      #endregion
   }
}
