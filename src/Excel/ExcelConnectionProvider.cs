/*
 * Builds Excel data connections and swaps them into a document. GetConnection makes one fresh
 * connection from the factory, seeds it and loads its workbook. InitializeConnections takes the
 * document's generic connections of this type and converts them in parallel. It then replaces the
 * converted ones in the document's collection on the calling thread and reports every failure as a
 * warning. Equality and hashing both go through ToString.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Common;
using EnsureThat;
using Excel.Properties;

namespace Excel
{
    public class ExcelConnectionProvider : DataAdaptors.Common.BaseClasses.BaseConnectionProvider, IEquatable<ExcelConnectionProvider>
    {
        #region Member Variables

        private const string DATA_ADAPTOR_TYPE = "Excel";
        private readonly IExcelDataConnectionFactory _excelDataConnectionFactory;

        #endregion

        #region Properties

        /// <summary>
        /// Kept in step with GetInfo, which also reports UseMappings as false.
        /// </summary>
        public override bool UsesMappings => false;

        public static string Version => string.Empty;

        /// <summary>
        /// A new list is built on each read, so a caller changing it changes nothing here; it holds
        /// Version as its one entry.
        /// </summary>
        public static List<string> SupportedVersions => new List<string>() { Version };

        public static IReadOnlyCollection<string> SupportedConnectionTypes => GetSupportedConnectionTypes(SupportedVersions, DATA_ADAPTOR_TYPE);

        public override string ConnectionTypeName => ConnectionType;

        public static string ConnectionType => GetConnectionType(Version, DATA_ADAPTOR_TYPE);

        #endregion

        #region Constructors

        public ExcelConnectionProvider(Services.Application.Contracts.MessageService.IMessageService messageService, IExcelDataConnectionFactory excelDataConnectionFactory) : base(messageService)
        {
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory)).IsNotNull();
            _excelDataConnectionFactory = excelDataConnectionFactory;
        }

        #endregion

        #region Functions

        public override DataAdaptors.Common.Contracts.IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            // The factory's connection is typed with ConnectionType and given blank Filename and
            // Password entries before the supplied settings are applied; UpdateWorkbook runs last,
            // after those settings.
            ExcelDataConnection dataConnection = _excelDataConnectionFactory.Create();
            dataConnection.ConnectionType = ConnectionType;
            dataConnection.Configuration.Add("Filename", string.Empty);
            dataConnection.Configuration.Add("Password", string.Empty);
            dataConnection.UpdateConfiguration(configurationSettings);
            dataConnection.UpdateWorkbook();
            return dataConnection;
        }

        public override Data.ConnectionProviderInfo GetInfo()
        {
            return new Data.ConnectionProviderInfo
            {
                Icon = "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png",
                TypeName = GetType().AssemblyQualifiedName,
                ConnectionType = ConnectionType,
                UseMappings = false,
                MappingColumnHeaderPrefix = string.Empty,
                EditorTypeName = typeof(ExcelConnectionEditorViewModel).AssemblyQualifiedName,
                UserInterfaceDictionaryUri = "/GalveRia.Professional;component/src/Excel/ConnectionResources.xaml",
                DisplayOrder = Data.Enums.ConnectionProviderOrder.Excel,
                SupportedVersions = SupportedVersions,
                AdaptorType = DATA_ADAPTOR_TYPE
            };
        }

        public override void InitializeConnections(Data.IRatDocument document, IEnumerable<DataAdaptors.Common.Contracts.IGenericDataConnection> connections)
        {
            // Only connections this provider supports are handled; with none, the document is left
            // untouched.
            List<DataAdaptors.Common.Contracts.IGenericDataConnection> supportedConnections = FilterSupportedConnections(connections).ToList();
            if (supportedConnections.Count > 0)
            {
                ConcurrentBag<ExcelDataConnection> excelConnections = new ConcurrentBag<ExcelDataConnection>();
                ConcurrentBag<DataAdaptors.Common.Contracts.IGenericDataConnection> processedGenericConnections = new ConcurrentBag<DataAdaptors.Common.Contracts.IGenericDataConnection>();
                ConcurrentBag<string> errorMessages = new ConcurrentBag<string>();
                var maxDegreeOfParallelism = ExcelAppSettings.Current.LoadConnectionsMaxDegreeOfParallelism;
                // A setting of zero or below means one worker per connection: with 5 supported
                // connections and a setting of 0, the degree becomes 5.
                if (maxDegreeOfParallelism <= 0)
                {
                    maxDegreeOfParallelism = supportedConnections.Count;
                }
                // ForAll runs on several threads, so results go into ConcurrentBags. The
                // document's collection is only touched after every worker has finished.
                supportedConnections.AsParallel().WithDegreeOfParallelism(maxDegreeOfParallelism).ForAll(genericConnection =>
                {
                    try
                    {
                        ExcelDataConnection excelConnection = _excelDataConnectionFactory.FromGenericConnection(genericConnection);
                        excelConnection.UpdateWorkbook();
                        excelConnections.Add(excelConnection);
                        processedGenericConnections.Add(genericConnection);
                    }
                    catch (Exception)
                    {
                        errorMessages.Add(string.Format(Resources.ExcelConnectionProviderInitialiseErrorText, genericConnection.Name));
                    }
                });

                // Generic entries are removed before their Excel replacements are added. The added
                // connections follow the bag's order, not the input's.
                foreach (DataAdaptors.Common.Contracts.IGenericDataConnection genericConnection in processedGenericConnections)
                {
                    document.Connections.Remove(genericConnection);
                }

                foreach (ExcelDataConnection excelConnection in excelConnections)
                {
                    document.Connections.Add(excelConnection);
                }

                foreach (string message in errorMessages)
                {
                    // One warning per failed connection, shown after the document has been
                    // updated.
                    MessageService.ShowWarning(message, Resources.ExcelConnectionProviderInitialiseErrorCaption);
                }
            }
        }

        #endregion

        public override void CloseConnections(Data.IRatDocument ratDocument)
        {
        }
        
        /// <summary>
        /// Equality compares ToString text, the same text GetHashCode hashes, so providers that
        /// compare equal also hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ExcelConnectionProvider && Equals((ExcelConnectionProvider) obj);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public bool Equals(ExcelConnectionProvider other)
        {
            return ToString() == other.ToString();
        }
    }
}
