/*
 * Wraps an Excel workbook file as a generic data connection. The file path and password come from
 * the Configuration dictionary, and the workbook is opened with FlexCel's XlsFile and cached
 * together with the file's last write time. UpdateWorkbook reopens the file only when nothing is
 * cached, the path changed or the timestamp differs. After each successful open it reloads the
 * sheet list, the workbook- and sheet-scoped named ranges and the scope list, then sets Status to
 * Pass or Fail. Reading ExcelWorkbook always runs this check, while Scopes runs it only until
 * scopes exist. InjectFrom copies the cached state between connections, which Clone and the
 * factory use to build copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.CustomInjections;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Contracts;
using Excel.Properties;
using EnsureThat;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using log4net;
using CommonServiceLocator;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;
using Collections = Common.Collections;

namespace Excel
{
    public class ExcelDataConnection : DataAdaptors.Common.GenericDataConnection.GenericDataConnection,
        Common.Interfaces.IContainExcelData, IEquatable<ExcelDataConnection>
    {
        #region Static Readonly Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(ExcelDataConnection));

        #endregion

        #region Member Variables

        /// <summary>
        /// Set and cleared together with _workbookModifiedAt; UpdateWorkbook compares that
        /// timestamp with the file's LastWriteTime to decide whether to reopen.
        /// </summary>
        private XlsFile _workbook;
        private DateTime? _workbookModifiedAt;
        private readonly IExcelDataConnectionFactory _excelDataConnectionFactory;

        #endregion

        #region Properties

        /// <summary>
        /// Every read checks the file on disk and may reopen it; after a missing file or a failed
        /// open this returns null.
        /// </summary>
        public XlsFile ExcelWorkbook
        {
            get
            {
                UpdateWorkbook();
                return _workbook;
            }
        }

        /// <summary>
        /// Keyed by scope name; GetAllNamedRanges and GetNamedRangeCount read the entry under
        /// "Workbook".
        /// </summary>
        public Dictionary<string, Collections.CustomNamedRangeCollection> WorkbookScopedNamedRanges { get; private set; }

        public Dictionary<string, Collections.CustomNamedRangeCollection> SheetScopedNamedRanges { get; private set; }

        /// <summary>
        /// The first read runs UpdateWorkbook, which builds _scopes only on a successful open, so
        /// this can still return null when the file is missing or cannot be opened.
        /// </summary>
        public List<NamedRangeScope> Scopes
        {
            get
            {
                if (_scopes == null)
                {
                    UpdateWorkbook();
                }

                return _scopes;
            }
            private set { _scopes = value; }
        }

        public Collections.SheetsInfo SheetsInfo { get; private set; }
        private List<NamedRangeScope> _scopes; // this is seperate from the scopes property so that we can do lazy loading

        /// <summary>
        /// Indicates whether the controlling view model should refresh the setup screen when the datasource is changed
        /// </summary>
        public override bool AllowsAutomationPanelUpdate => true;

        #endregion
        #region Constructors

        public ExcelDataConnection(ICurrentDocumentService currentDocumentService, ITimeStampGenerator timeStampGenerator, IGenericDataConnectionFactory genericDataConnectionFactory, IExcelDataConnectionFactory excelDataConnectionFactory, IPropertyChangeTracker<DataAdaptors.Common.GenericDataConnection.GenericDataConnection> propertyChangeTracker)
            : base(Guid.NewGuid(), currentDocumentService, timeStampGenerator, genericDataConnectionFactory, propertyChangeTracker)
        {
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory));
            _excelDataConnectionFactory = excelDataConnectionFactory;
        }

        #endregion

        /// <summary>
        /// After the base copy, Excel state is copied only from another ExcelDataConnection. The
        /// workbook reference and its timestamp are both taken over, so this connection's next
        /// UpdateWorkbook does not reopen an unchanged file. The dictionaries, list and SheetsInfo
        /// are new containers filled from the source's.
        /// </summary>
        public override void InjectFrom(IGenericDataConnection genericConnection)
        {
            base.InjectFrom(genericConnection);

            var excelConnection = genericConnection as ExcelDataConnection;
            if (excelConnection == null)
                return;

            _workbook = excelConnection._workbook;
            _workbookModifiedAt = excelConnection._workbookModifiedAt;

            WorkbookScopedNamedRanges = new Dictionary<string, Collections.CustomNamedRangeCollection>();
            if (excelConnection.WorkbookScopedNamedRanges != null)
            {
                WorkbookScopedNamedRanges.AddRange(excelConnection.WorkbookScopedNamedRanges);
            }

            SheetScopedNamedRanges = new Dictionary<string, Collections.CustomNamedRangeCollection>();
            if (excelConnection.SheetScopedNamedRanges != null)
            {
                SheetScopedNamedRanges.AddRange(excelConnection.SheetScopedNamedRanges);
            }

            Scopes = new List<NamedRangeScope>();
            // Reading the source's Scopes may open the source's workbook if its scopes were not
            // built yet; the entries are then taken from its backing field.
            if (excelConnection.Scopes != null)
            {
                Scopes.AddRange(excelConnection._scopes);
            }

            SheetsInfo = new Collections.SheetsInfo();
            if (excelConnection.SheetsInfo != null)
            {
                SheetsInfo.Inject(excelConnection.SheetsInfo);
            }
        }

        /// <summary>
        /// A relative name is resolved against the folder of the current document, but only when
        /// that document is saved; e.g. "data.xlsx" with a saved document at C:\Docs\report.doc
        /// gives C:\Docs\data.xlsx. Otherwise the configured name is returned unchanged.
        /// </summary>
        public string GetFileName()
        {
            string fileName = Configuration["Filename"];
            ICurrentDocumentService docService = ServiceLocator.Current.GetInstance<ICurrentDocumentService>();
            var returnFileName = fileName;
            if (null != docService && true == docService.CurrentDocument?.IsSaved &&
                !UriHelper.IsAbsolutePath(fileName))
                returnFileName = Path.Combine(Path.GetDirectoryName(docService.CurrentDocument.FilePath), fileName);
            return returnFileName;
        }

        /// <summary>
        /// LoadNamedRangeScopes reads the result as int-to-sheet-name pairs.
        /// </summary>
        private void LoadSheets()
        {
            SheetsInfo = _workbook.GetAllUsedSheets();
        }

        /// <summary>
        /// The old dictionaries are emptied in place before being replaced, so anything still
        /// holding them sees them cleared. Without a workbook the properties keep those emptied
        /// dictionaries, or null.
        /// </summary>
        private void LoadNamedRanges()
        {
            WorkbookScopedNamedRanges?.Clear();
            SheetScopedNamedRanges?.Clear();
            if (null != _workbook)
            {
                var namedRangesProcessor = new FlexCelHelper.CustomNamedRangesProcessor(_workbook);

                WorkbookScopedNamedRanges = namedRangesProcessor.WorkbookScopedNamedRanges;
                SheetScopedNamedRanges = namedRangesProcessor.SheetScopedNamedRanges;
            }
        }

        /// <summary>
        /// Builds one Workbook scope followed by one Sheet scope per SheetsInfo entry; e.g. sheets
        /// {1:"Data", 2:"Summary"} give Workbook, Data, Summary. With a null UniqueId the list
        /// stays empty rather than null, so the Scopes getter will not try to load again.
        /// </summary>
        private void LoadNamedRangeScopes()
        {
            _scopes = new List<NamedRangeScope>();
            if (UniqueId == null)
            {
                return;
            }
            _scopes.Add(new NamedRangeScope { Scope = ExcelHelper.ExcelScopeType.WorkBook, Label = "Workbook" });
            if (SheetsInfo != null && SheetsInfo.Any())
            {
                foreach (KeyValuePair<int, string> sheetInfo in SheetsInfo)
                {
                    _scopes.Add(new NamedRangeScope
                    {
                        Scope = ExcelHelper.ExcelScopeType.Sheet,
                        Label = sheetInfo.Value
                    });
                }
            }
        }

        /// <summary>
        /// Dropping the cache forces UpdateWorkbook to reopen the file. On a successful open the
        /// same loads have already run there; the scopes built here use the SheetsInfo from that
        /// open, since LoadSheets runs after them.
        /// </summary>
        public void ClearData()
        {
            ClearCachedWorkBook();
            UpdateWorkbook();
            LoadNamedRanges();
            LoadNamedRangeScopes();
            LoadSheets();
        }

        public override object Clone()
        {
            // The copy shares this connection's open workbook object, because InjectFrom copies
            // the reference.
            ExcelDataConnection connection = _excelDataConnectionFactory.Create();
            connection.InjectFrom(this);
            return connection;
        }

        public override bool Equals(object obj)
        {
            // Null and every other type compare unequal.
            if (!(obj is ExcelDataConnection))
            {
                return false;
            }
            return Equals((ExcelDataConnection)obj);
        }

        /// <summary>
        /// Requires both connections to have Filename and Password keys with equal values, in
        /// addition to matching Name, UniqueId and ConnectionType. A connection without a Password
        /// key is therefore unequal even to itself. other must not be null, since its members are
        /// read directly.
        /// </summary>
        public bool Equals(ExcelDataConnection other)
        {
            return Name == other.Name && UniqueId == other.UniqueId && ConnectionType == other.ConnectionType &&
                    Configuration.ContainsKey("Filename") && other.Configuration.ContainsKey("Filename") && Configuration["Filename"] == other.Configuration["Filename"] &&
                    Configuration.ContainsKey("Password") && other.Configuration.ContainsKey("Password") && Configuration["Password"] == other.Configuration["Password"];
        }

        public override int GetHashCode()
        {
            // Built only from UniqueId and ConnectionType, both of which Equals compares, so equal
            // connections give equal hashes.
            return (UniqueId + ConnectionType).GetHashCode();
        }

        /// <summary>
        /// Overridden with an empty body, so calls to it on this connection do nothing.
        /// </summary>
        protected override void UpdateTimeStamp()
        {
        }

        #region Internal Methods

        /// <summary>
        /// Combines the collection under the "Workbook" key with every sheet-scoped entry into one
        /// dictionary keyed by scope name. The indexer throws if WorkbookScopedNamedRanges is
        /// non-empty but lacks "Workbook".
        /// </summary>
        internal Dictionary<string, Collections.CustomNamedRangeCollection> GetAllNamedRanges()
        {
            Dictionary<string, Collections.CustomNamedRangeCollection> allNamedRanges = new Dictionary<string, Collections.CustomNamedRangeCollection>();

            if (WorkbookScopedNamedRanges != null && WorkbookScopedNamedRanges.Count > 0)
                allNamedRanges.Add("Workbook", WorkbookScopedNamedRanges["Workbook"]);

            if (SheetScopedNamedRanges != null && SheetScopedNamedRanges.Count > 0)
                foreach (KeyValuePair<string, Collections.CustomNamedRangeCollection> kvp in SheetScopedNamedRanges)
                    allNamedRanges.Add(kvp.Key, kvp.Value);

            return allNamedRanges;
        }

        /// <summary>
        /// Counts only while Status is Pass and returns 0 otherwise; e.g. 3 workbook ranges plus
        /// sheets holding 2 and 4 give 9. Both dictionaries must be loaded with a "Workbook" entry
        /// present.
        /// </summary>
        internal int GetNamedRangeCount()
        {
            int count = 0;
            if (Status == DataAdaptorStatus.Pass)
            {
                count = WorkbookScopedNamedRanges["Workbook"].Count + SheetScopedNamedRanges.Sum(nr => nr.Value.Count);
            }

            return count;
        }

        /// <summary>
        /// The next UpdateWorkbook then reopens the file; sheets, named ranges and scopes are left
        /// as they were.
        /// </summary>
        internal void ClearCachedWorkBook()
        {
            _workbook = null;
            _workbookModifiedAt = null;
        }

        /// <summary>
        /// Status is changed only while change tracking is stopped. With a null UniqueId the method
        /// only toggles tracking.
        /// </summary>
        internal void UpdateWorkbook()
        {
            StopChangeTracking();
            bool workbookHasErrors = false;
            if (UniqueId != null)
            {
                DateTime? lastModifiedAt = null;
                string filePath = GetFileName();
                if (File.Exists(filePath))
                {
                    var info = new FileInfo(filePath);
                    // Refresh rereads the file's attributes so LastWriteTime reflects the file on
                    // disk.
                    info.Refresh();
                    lastModifiedAt = info.LastWriteTime;
                }
                // A missing file leaves lastModifiedAt null, which sets Fail and drops any cached
                // workbook.
                if (lastModifiedAt == null)
                {
                    Status = DataAdaptorStatus.Fail;
                    ClearCachedWorkBook();
                }
                else
                {
                    // Reopens when nothing is cached, the resolved path differs from the file the
                    // workbook was opened from, or the write time changed. Otherwise the cache and
                    // the current Status are kept.
                    if (null == _workbook || _workbook.ActiveFileName != filePath || _workbookModifiedAt != lastModifiedAt)
                    {
                        try
                        {
                            Log.DebugFormat("XXXXXXXXXXXXXXX -Begin Openning Excel File - {0} for Connection - {1}", filePath, Name);
                            _workbook = new XlsFile();
                            // The password must be set before Open for a protected file to be
                            // read.
                            _workbook.Protection.OpenPassword = Configuration["Password"];
                            _workbook.Open(filePath);
                            // The timestamp is recorded only after Open succeeds, so a failed open
                            // is never treated as cached.
                            _workbookModifiedAt = lastModifiedAt;
                            // Sheets load before scopes because LoadNamedRangeScopes builds one
                            // scope per SheetsInfo entry.
                            LoadSheets();
                            LoadNamedRanges();
                            LoadNamedRangeScopes();
                            Log.DebugFormat("XXXXXXXXXXXXXXXX- End Openning Excel File - {0} for Connection - {1}", filePath, Name);
                        }
                        catch (Exception)
                        {
                            // Any exception from opening or loading clears the cache, so the next
                            // call tries again; the exception itself is not logged.
                            workbookHasErrors = true;
                            ClearCachedWorkBook();
                        }
                        Status = workbookHasErrors ? DataAdaptorStatus.Fail : DataAdaptorStatus.Pass;
                    }
                }
            }
            StartChangeTracking();
        }

        #endregion
    }

    /// <summary>
    /// Builds connections through an injected delegate, so each connection's own constructor
    /// dependencies come from whoever supplies that delegate.
    /// </summary>
    internal sealed class ExcelDataConnectionFactory : IExcelDataConnectionFactory
    {
        private readonly Func<ExcelDataConnection> _excelDataConnectionFactory;

        public ExcelDataConnectionFactory(Func<ExcelDataConnection> excelDataConnectionFactory)
        {
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory)).IsNotNull();
            _excelDataConnectionFactory = excelDataConnectionFactory;
        }

        /// <summary>
        /// Returns null for null input and the same instance when the input is already an
        /// ExcelDataConnection. Any other connection is copied into a new one, which receives only
        /// the base state because InjectFrom copies Excel state only from Excel connections.
        /// </summary>
        public ExcelDataConnection FromGenericConnection(IGenericDataConnection genericDataConnection)
        {
            if (null == genericDataConnection)
            {
                return null;
            }

            return genericDataConnection as ExcelDataConnection ?? Create(genericDataConnection);
        }

        public ExcelDataConnection Create()
        {
            return _excelDataConnectionFactory.Invoke();
        }

        #region Methods

        private ExcelDataConnection Create(IGenericDataConnection genericDataConnection)
        {
            ExcelDataConnection connection = _excelDataConnectionFactory.Invoke();
            connection.InjectFrom(genericDataConnection);
            return connection;
        }

        #endregion
    }
}
