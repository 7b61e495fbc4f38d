/*
 * Wraps a generated service client in one class, so every public operation first makes sure a
 * connection exists, then forwards its arguments to the service and turns any exception into a
 * null result instead of letting it escape. GetEnterpriseClient creates and opens the shared
 * client, while ConnectionState and VerifyEnterpriseServiceClientConnection decide whether that
 * client can be reused. Every failure path marks the state Closed, so the next operation opens a
 * fresh client. ShowFaultMessage recognises typed service faults, logs their server-side stack
 * trace and asks the user a question; an OK answer makes LaunchEmail send the log4net log file.
 * Queries that depend on identity send the current user's account name together with the user's
 * directory groups.
 */
using EnsureThat;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using MoreLinq;
using Services.Application.Contracts.MessageService;
using Services.EnterpriseServiceReference;
using Services.SendEmail.SendFileTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Resources = Services.Properties.Resources;

namespace Services
{
    /// <summary>
    /// Every operation reads and replaces the same _client and _connectionState fields, so one
    /// instance keeps a single connection for all of its callers.
    /// </summary>
    public sealed class EnterpriseWindowsService
    {
        #region Logger

        /// <summary>
        /// This logger writes to whatever appenders the log4net configuration supplies; LaunchEmail
        /// later looks up the root logger's first file appender to find the file to attach.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(EnterpriseWindowsService));

        #endregion

        #region Member Fields

        #region Services

        /// <summary>
        /// Shows the connection warning and the yes/no fault prompts; the constructor rejects null,
        /// so it is always set.
        /// </summary>
        private readonly IMessageService _messageService;
        /// <summary>
        /// Null until the first GetEnterpriseClient call, reset to null when opening fails, and
        /// replaced by a new instance whenever the reuse check in GetEnterpriseClient fails.
        /// </summary>
        private EnterpriseServiceClient _client;
        /// <summary>
        /// Only Opened and Closed are ever assigned here; reads go through ConnectionState, which
        /// reports Closed whenever the client itself is unusable, whatever this field holds.
        /// </summary>
        private CommunicationState _connectionState;

        #endregion

        #region Messages

        /// <summary>
        /// Five prompt texts, one per typed service fault that ShowFaultMessage recognises; each
        /// asks whether to send the log, and an OK answer leads to LaunchEmail.
        /// </summary>
        private string _connectionFaultMessage = "An error occurred when connecting to database. Would you like to send the log to the administrator for reviewing?";
        private string _dataInsertionFaultMessage = "An error occurred when adding values to database. Would you like to send the log to the administrator for reviewing?";
        private string _dataDeletionFaultMessage = "An error occurred when deleting values from the database. Would you like to send the log to the administrator for reviewing?";
        private string _dataReaderFaultMessage = "An error occurred when reading values from the database. Would you like to send the log to the administrator for reviewing?";
        private string _dataUpdateFaultMessage = "An error occurred when updating values in the database. Would you like to send the log to the administrator for reviewing?";
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Combines the live client state with the stored field: the stored value is returned only
        /// when a client exists and is Opened or Created.
        /// </summary>
        public CommunicationState ConnectionState 
        {
            get 
            {
                // Example: a client that went Faulted while the field still says Opened makes this
                // getter return Closed, which also makes GetEnterpriseClient build a new client.
                if (!VerifyEnterpriseServiceClientConnection())
                {
                    return CommunicationState.Closed;
                }

                return this._connectionState;  
            }
            // Writes the field with no checks; every catch block in the operations below uses it
            // to force Closed, and the getter still applies the client check on read.
            set { this._connectionState = value; } 
        }

        #endregion

        #region CTORS

        /// <summary>
        /// Needs only the message service; the connection is opened lazily by the first operation
        /// or by EstablishEnterpriseConnection, not here.
        /// </summary>
        public EnterpriseWindowsService(IMessageService messageService)
        {
            // Throws at construction when messageService is null, so later calls to
            // _messageService never meet a null.
            Ensure.That(messageService, "messageService").IsNotNull();
            
            this._messageService = messageService;
            // Starting Closed with a null client means the first operation always goes down the
            // create-and-open path in GetEnterpriseClient.
            this._connectionState = CommunicationState.Closed;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the cached client when it is fully open; otherwise it builds and opens a new
        /// one, and on failure leaves _client null, records Closed and warns the user.
        /// </summary>
        private EnterpriseServiceClient GetEnterpriseClient()
        {
            // Logs at info level on every call, while the other methods log entry and exit at
            // debug level.
            Log.InfoFormat("GetEnterpriseClient()");
            
            // All three checks must pass to reuse the client: the getter rejects a null or
            // unusable client, the stored field must be Opened (any earlier caught exception set
            // it to Closed), and the client itself must be Opened rather than only Created.
            if (this._client != null
                && this.ConnectionState == CommunicationState.Opened
                && this._client.State == CommunicationState.Opened)
            {
                return this._client;
            }

            try
            {
                // The string names an endpoint configuration that the generated client looks up in
                // the application configuration; an earlier _client instance is simply replaced by
                // this new one.
                this._client = new EnterpriseServiceClient("RAEnterpriseEndpoint");
                // Opening can throw when the service cannot be reached; the catch below handles
                // that, so the state is set to Opened only after a successful Open.
                this._client.Open();
                this.ConnectionState = CommunicationState.Opened;
            }
            catch (Exception x)
            {
                // A typed service fault has its server stack trace logged and its prompt shown by
                // ShowFaultMessage; any other exception, such as a plain communication error, is
                // logged here in full instead.
                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetEnterpriseClient()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
                    
                // Clearing the client together with setting Closed keeps the getter and the reuse
                // check in agreement that nothing is connected.
                this._client = null;
                this.ConnectionState = CommunicationState.Closed;
            }

            // Shown after any failure in this call, including after a fault prompt, so the user
            // can see both a fault question and this warning for one failure.
            if (this.ConnectionState == CommunicationState.Closed)
            {
                this._messageService.ShowWarning(Resources.EnterpriseWindowsServiceErrorEstablishingConnectionMessage);
            }

            // Can return null. Callers ignore the return value and use _client directly, so after
            // a failed open their next call on the null client throws NullReferenceException,
            // which their own catch turns into a null result.
            return this._client;
        }

        /// <summary>
        /// Writes a stack trace string taken from a fault detail to the error log; ShowFaultMessage
        /// is the caller here.
        /// </summary>
        public void LogTheExceptionStackTrace(string stacktrace)
        { 
            Log.ErrorFormat(stacktrace);
        }

        /// <summary>
        /// Returns true when the exception's type name matches one of the five known fault detail
        /// types, after logging the detail's stack trace and asking the user whether to send the
        /// log.
        /// </summary>
        private bool ShowFaultMessage(object fault, string faultTypeFullName)
        {
            bool isFaultMessage = false;

            Log.DebugFormat("ShowFaultMessage() - Begin");
            
            // Starting at Cancel means an unrecognised exception never triggers LaunchEmail.
            MessageBoxResult msgBoxResult = MessageBoxResult.Cancel;

            // The caller passes the exception's Type.FullName; for a generic FaultException<T>
            // that name contains T's full name inside the generic argument brackets, so a
            // substring test picks out the detail type. Each check is a separate if, so a later
            // match would overwrite msgBoxResult.
            if (faultTypeFullName.Contains("Enterprise.ServiceData.FaultTypes.DataReaderFault"))
            {
                // The name has already matched, so this cast gives the typed fault whose Detail
                // carries the server-side stack trace.
                FaultException<Enterprise.ServiceData.FaultTypes.DataReaderFault> dataReaderFaultMessage = fault as FaultException<Enterprise.ServiceData.FaultTypes.DataReaderFault>;
                LogTheExceptionStackTrace(dataReaderFaultMessage.Detail.StackTrace);
                isFaultMessage = true;

                // The answer is kept in msgBoxResult and checked once after all five tests.
                msgBoxResult = this._messageService.ShowWarningQuestion(this._dataReaderFaultMessage, false);
            }

            // Same steps as the data reader case, for a fault raised while the service connects to
            // its database.
            if (faultTypeFullName.Contains("Enterprise.ServiceData.FaultTypes.ConnectionFault"))
            {
                FaultException<Enterprise.ServiceData.FaultTypes.ConnectionFault> connectionFaultMessage = fault as FaultException<Enterprise.ServiceData.FaultTypes.ConnectionFault>;
                LogTheExceptionStackTrace(connectionFaultMessage.Detail.StackTrace);
                isFaultMessage = true;

                msgBoxResult = this._messageService.ShowWarningQuestion(this._connectionFaultMessage, false);
            }

            // Same steps for a fault raised while deleting data.
            if (faultTypeFullName.Contains("Enterprise.ServiceData.FaultTypes.DataDeletingFault"))
            {
                FaultException<Enterprise.ServiceData.FaultTypes.DataDeletingFault> dataDeleletingFaultMessage = fault as FaultException<Enterprise.ServiceData.FaultTypes.DataDeletingFault>;
                LogTheExceptionStackTrace(dataDeleletingFaultMessage.Detail.StackTrace);
                isFaultMessage = true;

                msgBoxResult = this._messageService.ShowWarningQuestion(this._dataDeletionFaultMessage, false);
            }

            // Same steps for a fault raised while inserting data.
            if (faultTypeFullName.Contains("Enterprise.ServiceData.FaultTypes.DataInsertionFault"))
            {
                FaultException<Enterprise.ServiceData.FaultTypes.DataInsertionFault> dataInsertionFaultMessage = fault as FaultException<Enterprise.ServiceData.FaultTypes.DataInsertionFault>;
                LogTheExceptionStackTrace(dataInsertionFaultMessage.Detail.StackTrace);
                isFaultMessage = true;

                msgBoxResult = this._messageService.ShowWarningQuestion(this._dataInsertionFaultMessage, false);
            }

            // Same steps for a fault raised while updating data.
            if (faultTypeFullName.Contains("Enterprise.ServiceData.FaultTypes.DataUpdateFault"))
            {
                FaultException<Enterprise.ServiceData.FaultTypes.DataUpdateFault> dataUpdateFaultMessage = fault as FaultException<Enterprise.ServiceData.FaultTypes.DataUpdateFault>;
                LogTheExceptionStackTrace(dataUpdateFaultMessage.Detail.StackTrace);
                isFaultMessage = true;

                msgBoxResult = this._messageService.ShowWarningQuestion(this._dataUpdateFaultMessage, false);
            }

            // Only an explicit OK sends the log; any other answer, or no prompt at all, does
            // nothing further.
            if (msgBoxResult == MessageBoxResult.OK)
            {
                LaunchEmail();
            }

            Log.DebugFormat("ShowFaultMessage() - End");

            // Callers use a false result to decide to log the whole exception themselves, so each
            // exception ends up logged in exactly one of the two ways.
            return isFaultMessage;
        }

        /// <summary>
        /// Finds the log file written by the root logger's first file appender and passes it to
        /// MAPI as an attachment, together with a fixed recipient, subject and body; if no file
        /// appender is configured, nothing is sent.
        /// </summary>
        private void LaunchEmail()
        {
            Log.DebugFormat("LaunchEmail() - Begin");
            // The cast gives null when the default repository is not a Hierarchy, and the guard
            // below then skips sending.
            var hierarchy = LogManager.GetRepository() as Hierarchy;

            if (hierarchy != null
                && hierarchy.Root != null
                && hierarchy.Root.Appenders != null)
            {
                // OfType keeps FileAppender and its subclasses, such as RollingFileAppender, and
                // drops every other appender kind.
                var fileAppenders = hierarchy.Root.Appenders.OfType<FileAppender>().ToList();

                if (fileAppenders != null
                    && fileAppenders.Count > 0)
                {
                    // Only the first file appender is used; with several file appenders, the other
                    // logs are not attached.
                    string logFile = fileAppenders.First().File;
                    // Builds the message step by step: recipient, then attachment, then
                    // SendMailPopup with the subject and body.
                    var mapi = new MAPI();
                    mapi.AddRecipientTo("support@reporting-vendor.example");
                    mapi.AddAttachment(logFile);
                    mapi.SendMailPopup("GalveRia Bug Report", "An error occurred in the GalveRia Enterprise Service. Please find attached the log file.");
                }
            }

            Log.DebugFormat("LaunchEmail() - End");
        }

        /// <summary>
        /// Returns true only for a non-null client whose state is Opened or Created; it does not
        /// look at the stored _connectionState.
        /// </summary>
        private bool VerifyEnterpriseServiceClientConnection()
        {
            Log.DebugFormat("VerifyEnterpriseServiceClientConnection() - Begin");

            bool isConnected = false;

            if (this._client != null)
            {
                // Created counts as connected, so a client that was constructed but never opened
                // passes this check. Example: State Faulted gives false, State Created gives true.
                isConnected = (this._client.State == CommunicationState.Opened | this._client.State == CommunicationState.Created);
            }
            else
            {
                Log.DebugFormat("VerifyEnterpriseServiceClientConnection() - Client is null");
            }

            Log.DebugFormat("VerifyEnterpriseServiceClientConnection() - End");

            return isConnected;
        }

        #region Enterprise Connection
        
        /// <summary>
        /// Gives the same result as the ConnectionState getter: Closed when the client check fails,
        /// otherwise the stored state.
        /// </summary>
        public CommunicationState GetEnterpriseConnectionState()
        {
            if (!VerifyEnterpriseServiceClientConnection())
            {
                return CommunicationState.Closed;
            }
            
            return ConnectionState;       
        }
        
        /// <summary>
        /// Lets a caller open the connection ahead of time and read back the resulting state
        /// without calling any operation.
        /// </summary>
        public CommunicationState EstablishEnterpriseConnection()
        {
            Log.DebugFormat("EstablishEnterpriseConnection() - Begin");

            CommunicationState state = CommunicationState.Closed;

            // When no usable client exists, GetEnterpriseClient tries to open one and the state it
            // records (Opened or Closed) becomes the result.
            if (!VerifyEnterpriseServiceClientConnection())
            {
                GetEnterpriseClient();
                state = ConnectionState;
            }
            else
            {
                // A client already in Opened or Created state is reported as Opened, without
                // reading the stored field.
                state = System.ServiceModel.CommunicationState.Opened;
            }

            Log.DebugFormat("EstablishEnterpriseConnection() - End");

            return state;
        }
        #endregion

        #region ReportingTypeSecurity

        /// <summary>
        /// Returns an empty list when the service returns no items and null when any exception
        /// occurs, so callers must tell null (failure) apart from empty (nothing found).
        /// </summary>
        public List<Enterprise.ServiceData.ReportingTypeSecurity> GetReportingTypeSecurities()
        {
            Log.DebugFormat("GetReportingTypeSecurities() - Begin");

            List<Enterprise.ServiceData.ReportingTypeSecurity> securities
                = new List<Enterprise.ServiceData.ReportingTypeSecurity>();

            try
            {
                // The return value is ignored because GetEnterpriseClient stores the client in
                // _client, which the next line uses.
                GetEnterpriseClient();
                // If the service returns a null array, AddRange throws ArgumentNullException, and
                // that also ends in the catch with a null result.
                securities.AddRange(this._client.GetReportingTypeSecurity());
            }
            catch (Exception x)
            {
                // Forcing Closed makes the next GetEnterpriseClient call fail its reuse check and
                // build a new client, even if the exception was only a typed fault from a working
                // connection.
                this.ConnectionState = CommunicationState.Closed;

                securities = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetReportingTypeSecurities()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetReportingTypeSecurities() - End");

            return securities;
        }

        #endregion
        #region Organisation Security

        /// <summary>
        /// Passes orgId unchanged to the service; the null-versus-empty rule is the same as for
        /// GetReportingTypeSecurities.
        /// </summary>
        public List<Enterprise.ServiceData.OrganisationSecurity> GetOrganisationSecurity(Guid orgId)
        {
            Log.DebugFormat("GetOrganisationSecurity() - Begin");

            List<Enterprise.ServiceData.OrganisationSecurity> security = new List<Enterprise.ServiceData.OrganisationSecurity>();

            try
            {
                GetEnterpriseClient();
                security.AddRange(this._client.GetOrganisationSecurity(orgId));
            }
            catch (Exception x)
            {
                // Clearing the list first means a partly built list is never returned after a
                // failure.
                security = null;

                this.ConnectionState = CommunicationState.Closed;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetOrganisationSecurity()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetOrganisationSecurity() - End");

            return security;
        }

        #endregion

        #region ORGANISATION

        #region ADD

        /// <summary>
        /// Returns the identifier the service reports for the new organisation, or null when the
        /// call throws; the user or group names list is forwarded unchanged.
        /// </summary>
        public Guid? AddOrganisation(Enterprise.ServiceData.Organisation org, List<string> userOrGroupNames)
        {
            Log.DebugFormat("AddOrganisation() - Begin");

            Guid? orgIdAdded = null;

            try
            {
                GetEnterpriseClient();
                // Any return value the service gives becomes the result; only an exception
                // produces null.
                orgIdAdded = this._client.AddOrganisation(org, userOrGroupNames);
            }
            catch (Exception x)
            {
                // The catch first forces Closed, then clears the result, then reports the
                // exception, so the state is already Closed when a fault prompt appears.
                this.ConnectionState = CommunicationState.Closed;

                orgIdAdded = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("AddOrganisation()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("AddOrganisation() - End");

            return orgIdAdded;
        }

        #endregion
        #region GET

        /// <summary>
        /// Fetches every organisation without any user filter; empty means none, null means
        /// failure.
        /// </summary>
        public List<Enterprise.ServiceData.Organisation> GetOrganisations()
        {
            Log.DebugFormat("GetOrganisations() - Begin");

            List<Enterprise.ServiceData.Organisation> organisations = new List<Enterprise.ServiceData.Organisation>();

            try
            {
                GetEnterpriseClient();
                organisations.AddRange(this._client.GetOrganisations());
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                organisations = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetOrganisations()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetOrganisations() - End");

            return organisations;
        }

        #endregion
        #region UPDATE

        /// <summary>
        /// Sends the reporting type, its security record and its milestone settings in one call.
        /// The nullable result is null only on an exception; true or false comes from the service.
        /// </summary>
        public bool? UpdateReportingType(Enterprise.ServiceData.ReportingType rType, Enterprise.ServiceData.ReportingTypeSecurity rTypeSecurity, Enterprise.ServiceData.MilestoneSetting rTypeMilestoneSettings)
        {
            Log.DebugFormat("UpdateReportingType() - Begin");

            bool? updated = null;

            try
            {
                GetEnterpriseClient();
                // All three arguments are forwarded as given, with no null checks here; the
                // service decides what to accept.
                updated = this._client.UpdateReportingType(rType, rTypeSecurity, rTypeMilestoneSettings);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                updated = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("UpdateReportingType()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("UpdateReportingType() - End");

            return updated;
        }

        /// <summary>
        /// Updates an organisation together with its security and the reporting type ids linked to
        /// it, returning the service's answer or null on an exception.
        /// </summary>
        public bool? UpdateOrganisation(Enterprise.ServiceData.Organisation organisation, Enterprise.ServiceData.OrganisationSecurity security, List<Guid> associatedReportingTypeIds)
        {
            Log.DebugFormat("UpdateOrganisation() - Begin");

            bool? updated = null;

            try
            {
                GetEnterpriseClient();
                updated = this._client.UpdateOrganisation(organisation, security, associatedReportingTypeIds);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                updated = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("UpdateOrganisation()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("UpdateOrganisation() - End");

            return updated;
        }
        #endregion
        #endregion

        #region REPORTING TYPE

        #region ADD

        /// <summary>
        /// Creates a reporting type with its access names and milestone settings; returns the new
        /// id or null when the call throws.
        /// </summary>
        public Guid? AddReportingType(Enterprise.ServiceData.ReportingType rType, List<string> userOrGroupNames, Enterprise.ServiceData.MilestoneSetting settings)
        {
            Log.DebugFormat("AddReportingType() - Begin");

            Guid? rTypeAdded = null;

            try
            {
                GetEnterpriseClient();
                rTypeAdded = this._client.AddReportingType(rType, userOrGroupNames, settings);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                rTypeAdded = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("AddReportingType()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("AddReportingType() - End");

            return rTypeAdded;
        }

        #endregion
        #region GET

        /// <summary>
        /// Fetches all reporting types; as in the other list methods, empty means none were
        /// returned and null means the call failed.
        /// </summary>
        public List<Enterprise.ServiceData.ReportingType> GetReportingTypes()
        {
            Log.DebugFormat("GetReportingTypes() - Begin");

            List<Enterprise.ServiceData.ReportingType> rTypes = new List<Enterprise.ServiceData.ReportingType>();

            try
            {
                GetEnterpriseClient();
                rTypes.AddRange(this._client.GetReportingTypes());
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                rTypes = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetReportingTypes()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetReportingTypes() - End");

            return rTypes;
        }

        #endregion
        #region GET

        /// <summary>
        /// Filters by identity: the list built by GetUserAndADUserGroupsWhichCurrentUserBelongsTo
        /// is sent, so the result depends on the current user's account and groups.
        /// </summary>
        public List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypes()
        {
            Log.DebugFormat("GetOrganisationToReportingTypes() - Begin");

            List<Enterprise.ServiceData.OrganisationToReportingType> ort = new List<Enterprise.ServiceData.OrganisationToReportingType>();

            try
            {
                GetEnterpriseClient();
                // Directory lookups happen inside the try, so a failure to read groups is also
                // turned into a null result and marks the connection Closed.
                ort.AddRange(this._client.GetOrganisationToReportingTypesBasedOnUser(GetUserAndADUserGroupsWhichCurrentUserBelongsTo()));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                ort = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetOrganisationToReportingTypes()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetOrganisationToReportingTypes() - End");

            return ort;
        }

        /// <summary>
        /// This overload filters by organisation instead of by user; it writes the same log text as
        /// the parameterless overload, so the log does not show which overload ran.
        /// </summary>
        public List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypes(Guid orgId)
        {
            Log.DebugFormat("GetOrganisationToReportingTypes() - Begin");

            List<Enterprise.ServiceData.OrganisationToReportingType> ort = new List<Enterprise.ServiceData.OrganisationToReportingType>();
            
            try 
            {
                GetEnterpriseClient();
                ort.AddRange(this._client.GetOrganisationToReportingTypesBasedOnOrganisation(orgId));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                ort = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetOrganisationToReportingTypes()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetOrganisationToReportingTypes() - End");

            return ort;
        }

        #endregion
        #region MarkDeleted

        /// <summary>
        /// The isDeleted flag lets the same call both mark and unmark a reporting type; the result
        /// is null on an exception.
        /// </summary>
        public bool? MarkReportingTypeDeleted(Guid reportingTypeId, bool isDeleted)
        {
            Log.DebugFormat("MarkReportingTypeDeleted() - Begin");

            bool? marked = null;

            try
            {
                GetEnterpriseClient();
                marked = this._client.MarkReportingTypeDeleted(reportingTypeId, isDeleted);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                marked = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("MarkReportingTypeDeleted()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("MarkReportingTypeDeleted() - End");

            return marked;
        }

        /// <summary>
        /// Same pattern for organisations: marks or unmarks by orgId and returns the service's
        /// answer, or null when the call throws.
        /// </summary>
        public bool? MarkOrganisationDeleted(Guid orgId, bool isDeleted)
        {
            Log.DebugFormat("MarkOrganisationDeleted() - Begin");

            bool? marked = null;

            try 
            {
                GetEnterpriseClient();
                marked = this._client.MarkOrganisationDeleted(orgId, isDeleted);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                marked = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("MarkOrganisationDeleted()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("MarkOrganisationDeleted() - End");

            return marked;
        }

        #endregion
        #region Additional Info

        /// <summary>
        /// A null result means the count could not be read; a service answer of 0 still comes back
        /// as 0, not null.
        /// </summary>
        public int? GetNumberOfOrganisationsUsingThisReportingType(Guid reportingTypeId)
        {
            Log.DebugFormat("GetNumberOfOrganisationsUsingThisReportingType() - Begin");

            int? countOfOrgsUsingReportingType = null;

            try 
            {
                GetEnterpriseClient();
                countOfOrgsUsingReportingType = this._client.GetNumberOfOrganisationsUsingThisReportingType(reportingTypeId);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                countOfOrgsUsingReportingType = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetNumberOfOrganisationsUsingThisReportingType()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetNumberOfOrganisationsUsingThisReportingType() - End");

            return countOfOrgsUsingReportingType;
        }

        /// <summary>
        /// Fetches the frequency list; its ids are the kind of value GetPeriods takes as a string.
        /// </summary>
        public List<Enterprise.ServiceData.Frequency> GetFrequencies()
        {
            Log.DebugFormat("GetFrequencies() - Begin");

            List<Enterprise.ServiceData.Frequency> frequencies = new List<Enterprise.ServiceData.Frequency>();

            try
            {
                GetEnterpriseClient();
                frequencies.AddRange(this._client.GetFrequencies());
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                frequencies = null; 

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetFrequencies()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetFrequencies() - End");

            return frequencies;
        }

        /// <summary>
        /// Fetches all workflows, with the usual null-on-failure, empty-when-none rule.
        /// </summary>
        public List<Enterprise.ServiceData.Workflow> GetWorkflows()
        {
            Log.DebugFormat("GetWorkflows() - Begin");

            List<Enterprise.ServiceData.Workflow> workflows = new List<Enterprise.ServiceData.Workflow>();

            try
            {
                GetEnterpriseClient();
                workflows.AddRange(this._client.GetWorkflows());
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                workflows = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetWorkflows()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetWorkflows() - End");

            return workflows;
        }

        /// <summary>
        /// Fetches all milestone settings, with the same null-versus-empty rule as the other list
        /// methods.
        /// </summary>
        public List<Enterprise.ServiceData.MilestoneSetting> GetMilestoneSettings()
        {
            Log.DebugFormat("GetMilestoneSettings() - Begin");

            List<Enterprise.ServiceData.MilestoneSetting> milestoneSettings = new List<Enterprise.ServiceData.MilestoneSetting>();

            try
            {
                GetEnterpriseClient();
                milestoneSettings.AddRange(this._client.GetMilestoneSettings());
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                milestoneSettings = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetMilestoneSettings()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetMilestoneSettings() - End");

            return milestoneSettings;
        }

        #endregion

        #endregion

        #region General

        #region Security

        /// <summary>
        /// Returns the service's hierarchy elements as untyped objects, filtered by the current
        /// user's account and groups; null on any exception.
        /// </summary>
        public IEnumerable<object> GetEnterpriseHierarchy()
        {
            Log.DebugFormat("GetEnterpriseHierarchy() - Begin");

            IEnumerable<object> hierarchyElements = null;

            try
            {
                GetEnterpriseClient();
                // The service result is stored as it is, without copying into a new list, unlike
                // the list-returning methods.
                hierarchyElements = this._client.GetHierarchy(GetUserAndADUserGroupsWhichCurrentUserBelongsTo());
            }
            catch (Exception x)
            {
                hierarchyElements = null;
                this.ConnectionState = CommunicationState.Closed;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetEnterpriseHierarchy()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetEnterpriseHierarchy() - End");

            return hierarchyElements;
        }

        /// <summary>
        /// Delegates straight to ActiveDirectoryHelper and does not touch the service client or the
        /// connection state.
        /// </summary>
        public global::Data.UserInfo FindThisUserOrUserGroupInActiveDirectory(string domain, string userOrUserGroup)
        {
            return ActiveDirectoryHelper.FindThisUserOrUserGroupInActiveDirectory(domain, userOrUserGroup);
        }

        /// <summary>
        /// Builds the identity list sent to the service. Example: groups Staff and Finance plus
        /// account user1 give Staff, Finance, user1; if the account name also appeared among the
        /// groups, Distinct keeps only its first occurrence.
        /// </summary>
        public List<string> GetUserAndADUserGroupsWhichCurrentUserBelongsTo()
        {
            List<string> userAndUserGroups = new List<string>();
            userAndUserGroups.AddRange(ActiveDirectoryHelper.GetADUserGroupsWhichCurrentUserBelongsTo());
            userAndUserGroups.Add(GetCurrentUserSamAccountName());

            // Distinct uses the default string comparer, so names that differ only in letter case
            // are both kept.
            return userAndUserGroups.Distinct().ToList();
        }

        /// <summary>
        /// Returns the account name that is appended to the group list above.
        /// </summary>
        public string GetCurrentUserSamAccountName()
        {
            return ActiveDirectoryHelper.GetCurrentUserSamAccountName();
        }

        /// <summary>
        /// Delegates to ActiveDirectoryHelper; no service call is made and the connection state is
        /// unchanged.
        /// </summary>
        public bool IsCurrentUserAdministrator()
        {
            return ActiveDirectoryHelper.IsCurrentUserAdministrator();
        }

        #endregion

        #region REPORTING ENTITY

        #region PERIODS

        /// <summary>
        /// Ids are passed as strings here rather than Guids and reach the service unchanged;
        /// returns the new period's id or null when the call throws.
        /// </summary>
        public Guid? OpenReportingPeriod(string organisationID, string reportingTypeId, string reportingPeriodName, string periodName)
        {
            Log.DebugFormat("OpenReportingPeriod() - Begin");

            Guid? newReportingPeriodId = null;

            try
            {
                GetEnterpriseClient();
                newReportingPeriodId = this._client.OpenReportingPeriod(organisationID, reportingTypeId, reportingPeriodName, periodName);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                newReportingPeriodId = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("OpenReportingPeriod()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("OpenReportingPeriod() - End");

            return newReportingPeriodId;
        }

        /// <summary>
        /// Marks or unmarks a reporting period by its string id, returning the service's answer or
        /// null on an exception.
        /// </summary>
        public bool? MarkReportingPeriodDeleted(string reportingPeriodId, bool isDeleted)
        {
            Log.DebugFormat("MarkReportingPeriodDeleted() - Begin");

            bool? deleted = null;

            try
            {
                GetEnterpriseClient();
                deleted = this._client.MarkReportingPeriodDeleted(reportingPeriodId, isDeleted);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                deleted = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("MarkReportingPeriodDeleted()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("MarkReportingPeriodDeleted() - End");

            return deleted;
        }

        /// <summary>
        /// Lists periods for one organisation and reporting type pair; null means failure, empty
        /// means none.
        /// </summary>
        public List<Enterprise.ServiceData.ReportingPeriod> GetReportingPeriods(string organisationId, string reportignTypeId)
        {
            Log.DebugFormat("GetReportingPeriods() - Begin");

            List<Enterprise.ServiceData.ReportingPeriod> reportingPeriods = new List<Enterprise.ServiceData.ReportingPeriod>();

            try
            {
                GetEnterpriseClient();
                reportingPeriods.AddRange(this._client.GetReportingPeriods(organisationId, reportignTypeId));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                reportingPeriods = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetReportingPeriods()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetReportingPeriods() - End");

            return reportingPeriods;
        }

        /// <summary>
        /// Closes one period by id; the result is the service's answer, or null when the call
        /// throws.
        /// </summary>
        public bool? ClosePeriod(Guid reportingPeriodID)
        {
            Log.DebugFormat("ClosePeriod() - Begin");

            bool? closed = null;

            try
            {
                GetEnterpriseClient();
                closed = this._client.ClosePeriod(reportingPeriodID);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                closed = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("ClosePeriod()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("ClosePeriod() - End");

            return closed;
        }

        /// <summary>
        /// Reopens a closed period; the local variable name is reused from ClosePeriod, but the
        /// value is ReOpenPeriod's answer.
        /// </summary>
        public bool? ReOpenPeriod(Guid reportingPeriodID)
        {
            Log.DebugFormat("ReOpenPeriod() - Begin");

            bool? closed = null;

            try
            {
                GetEnterpriseClient();
                closed = this._client.ReOpenPeriod(reportingPeriodID);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                closed = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("ReOpenPeriod()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("ReOpenPeriod() - End");

            return closed;
        }
        #endregion

        #region ENTITY

        /// <summary>
        /// Sends the entity object as it is; the result is null only when an exception is caught.
        /// </summary>
        public bool? UpdateReportingEntity(Enterprise.ServiceData.ReportingEntity entity)
        {
            Log.DebugFormat("UpdateReportingEntity() - Begin");

            bool? updated = null;

            try
            {
                GetEnterpriseClient();
                updated = this._client.UpdateReportingEntity(entity);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                updated = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("UpdateReportingEntity()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("UpdateReportingEntity() - End");

            return updated;
        }

        /// <summary>
        /// Marks or unmarks a reporting entity, with isDeleted choosing the direction.
        /// </summary>
        public bool? MarkReportingEntityDeleted(Guid entityId, bool isDeleted)
        {
            Log.DebugFormat("MarkReportingEntityDeleted() - Begin");

            bool? deleted = null;

            try
            {
                GetEnterpriseClient();
                deleted = this._client.MarkReportingEntityDeleted(entityId, isDeleted);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                deleted = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("MarkReportingEntityDeleted()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("MarkReportingEntityDeleted() - End");

            return deleted;
        }

        /// <summary>
        /// Passes code and name together with both ids as search values; how empty strings are
        /// treated is up to the service.
        /// </summary>
        public List<Enterprise.ServiceData.ReportingEntity> GetReportingEntityInfo(string code, string name, Guid reportingTypeID, Guid organisationID)
        {
            Log.DebugFormat("GetReportingEntityInfo() - Begin");

            List<Enterprise.ServiceData.ReportingEntity> entityInfo = new List<Enterprise.ServiceData.ReportingEntity>();

            try
            {
                GetEnterpriseClient();
                entityInfo.AddRange(this._client.GetReportingEntityInfo(code, name, reportingTypeID, organisationID));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                entityInfo = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetReportingEntityInfo()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetReportingEntityInfo() - End");

            return entityInfo;
        }

        /// <summary>
        /// Lists entities for an organisation and reporting type given as strings, using the usual
        /// null-on-failure rule.
        /// </summary>
        public List<Enterprise.ServiceData.ReportingEntity> GetReportingEntities(string organisationID, string reportingTypeID)
        {
            Log.DebugFormat("GetReportingEntities() - Begin");

            List<Enterprise.ServiceData.ReportingEntity> entities = new List<Enterprise.ServiceData.ReportingEntity>();

            try
            {
                GetEnterpriseClient();
                entities.AddRange(this._client.GetReportingEntities(organisationID, reportingTypeID));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                entities = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetReportingEntities()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetReportingEntities() - End");

            return entities;
        }

        /// <summary>
        /// Takes a frequency id as a string and lists its periods; empty means none, null means
        /// failure.
        /// </summary>
        public List<Enterprise.ServiceData.Period> GetPeriods(string frequencyID)
        {
            Log.DebugFormat("GetPeriods() - Begin");

            List<Enterprise.ServiceData.Period> periods = new List<Enterprise.ServiceData.Period>();

            try
            {
                GetEnterpriseClient();
                periods.AddRange(this._client.GetPeriods(frequencyID));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                periods = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetPeriods()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetPeriods() - End");

            return periods;
        }

        /// <summary>
        /// Returns the id the service gives to the new entity, or null when the call throws.
        /// </summary>
        public Guid? AddReportingEntity(Enterprise.ServiceData.ReportingEntity entityToAdd)
        {
            Log.DebugFormat("AddReportingEntity() - Begin");
            
            Guid? addedEntityId = null;

            try
            {
                GetEnterpriseClient();
                addedEntityId = this._client.AddReportingEntity(entityToAdd);
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                addedEntityId = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("AddReportingEntity()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("AddReportingEntity() - End");

            return addedEntityId;
        }

        #endregion

        #region TEMPLATES

        /// <summary>
        /// Lists template document info for one reporting type; empty means none, null means
        /// failure.
        /// </summary>
        public List<Enterprise.ServiceData.DocumentInfo> GetTemplates(Guid reportingTypeId)
        {
            Log.DebugFormat("GetTemplates() - Begin");

            List<Enterprise.ServiceData.DocumentInfo> templates = new List<Enterprise.ServiceData.DocumentInfo>();

            try
            {
                GetEnterpriseClient();
                templates.AddRange(this._client.GetTemplates(reportingTypeId));
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                templates = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetTemplates()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetTemplates() - End");

            return templates;
        }

        /// <summary>
        /// The XDocument is converted inside the try, so a conversion error takes the same catch
        /// path as a service error: the state is marked Closed and the exception is logged.
        /// </summary>
        public Guid? AddTemplate(string templateName, XDocument document, Guid reportingTypeID, string user, string comments)
        {
            Log.DebugFormat("AddTemplate() - Begin");

            Guid? addedTemplate = null;

            try
            {
                GetEnterpriseClient();
             
                XmlDocument doc = ToXmlDocument(document);
                XmlNode node = doc.DocumentElement;
            }
            catch (Exception x)
            {
                this.ConnectionState = CommunicationState.Closed;

                addedTemplate = null;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("AddTemplate()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("AddTemplate() - End");

            return addedTemplate;
        }

        /// <summary>
        /// Copies an XDocument into an XmlDocument by loading the DOM from the reader that
        /// XDocument.CreateReader returns; the using block disposes that reader once loading
        /// finishes.
        /// </summary>
        public XmlDocument ToXmlDocument(XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }

            return xmlDocument;
        }

        #endregion

        #region LIBRARY

        /// <summary>
        /// Same shape as GetEnterpriseHierarchy, but for the library tree: the user's account and
        /// groups are sent, and the elements come back untyped, or null on failure.
        /// </summary>
        public IEnumerable<object> GetLibraryHierarchy()
        {
            Log.DebugFormat("GetLibraryHierarchy() - Begin");

            IEnumerable<object> libraryTreeElements = null;

            try
            {
                GetEnterpriseClient();
                libraryTreeElements = _client.GetLibraryHierarchy(GetUserAndADUserGroupsWhichCurrentUserBelongsTo());
            }
            catch (Exception x)
            {
                libraryTreeElements = null;
                this.ConnectionState = CommunicationState.Closed;

                if (!ShowFaultMessage(x, x.GetType().FullName))
                {
                    Log.ErrorFormat("GetLibraryHierarchy()");
                    Log.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", x.ToString(), x.Message, x.StackTrace);
                }
            }

            Log.DebugFormat("GetLibraryHierarchy() - End");

            return libraryTreeElements;
        }

        #endregion

        #endregion
        #endregion

        #endregion
    }
}
