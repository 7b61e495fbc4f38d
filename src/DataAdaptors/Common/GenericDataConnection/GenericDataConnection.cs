/*
 * Represents a named, typed data connection with a string configuration dictionary, a status and
 * an optional time stamp, built on a change-tracking, versionable view model. Identity is the Guid
 * Id, mirrored into the string UniqueId, which alone decides Equals, GetHashCode and the uniqueId
 * written by ToXml. ToXml produces the element that GenericDataConnectionFactory.FromXml reads
 * back. Clone goes through that factory, which builds a new instance and calls InjectFrom on it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Common;
using Common.Collections;
using Common.Enums;
using Common.ViewModelInfrastructure;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;

namespace DataAdaptors.Common.GenericDataConnection
{
    public class GenericDataConnection : VersionableChangeTrackingViewModel, IGenericDataConnection
    {
        private string _name;
        private DataAdaptorStatus _status;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IGenericDataConnectionFactory _genericDataConnectionFactory;

        private Guid _id;
        public Guid Id
        {
            get { return _id; }
            private set
            {
                _id = value;
                // Keeps UniqueId in step with every Id assignment, including the one in the
                // constructor, so UniqueId is set from construction on.
                UniqueId = Id.ToString();
            }
        }

        public DateTime? TimeStamp { get; set; }

        public IObservableDictionary<string, string> Configuration { get; } = new ObservableDictionary<string, string>();

        public string UniqueId { get; private set; }

        public virtual bool AllowsAutomationPanelUpdate => false;

        public string ConnectionType { get; set; }

        public string MessageDisplayName
        {
            // Falls back to a resource placeholder when the name is null, empty or whitespace.
            get { return !string.IsNullOrWhiteSpace(Name) ? Name : Properties.Resources.EmptyConnectionNamePlaceholder; }
        }

        public string Name
        {
            get { return _name; }
            set { SetValue(ref _name, value); }
        }

        public DataAdaptorStatus Status
        {
            get { return _status; }
            set { SetValue(ref _status, value); }
        }

        /// <summary>
        /// Gets a flag whether user made changes in Connection Setting Page.
        /// </summary>
        /// <value><c>true</c> if connection setting changed; otherwise, <c>false</c>.</value>
        public bool ConnectionSettingChanged { get; set; }

        public GenericDataConnection(
            Guid id,
            ICurrentDocumentService currentDocumentService,
            ITimeStampGenerator timeStampGenerator,
            IGenericDataConnectionFactory genericDataConnectionFactory,
            IPropertyChangeTracker<GenericDataConnection> propertyChangeTracker)
            : base(currentDocumentService, timeStampGenerator, propertyChangeTracker, true)
        {
            Ensure.That(genericDataConnectionFactory, nameof(genericDataConnectionFactory)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _genericDataConnectionFactory = genericDataConnectionFactory;
            Id = id;
        }

        /// <summary>
        /// Read from the service on each access, so it follows whichever document is current at the
        /// time.
        /// </summary>
        protected IRatDocument Document => _currentDocumentService.CurrentDocument;

        /// <summary>
        /// extracts the connection from the given data object
        /// </summary>
        /// <param name="dataObject">data object to extract it from</param>
        /// <returns>
        /// connection id from the <paramref name="dataObject"/> or <see cref="string.Empty"/>, if connection id could not be found
        /// </returns>
        public static string GetConnectionId(IGenericDataObject dataObject)
        {
            return !dataObject.Configuration.TryGetValue("ConnectionId", out string connectionId) ? string.Empty : connectionId;
        }

        /// <summary>
        /// Sets the connection id.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="value">The value.</param>
        public static void SetConnectionId(IGenericDataObject dataObject, string value)
        {
            // Adds or overwrites the ConnectionId entry; GetConnectionId reads the same key.
            dataObject.Configuration["ConnectionId"] = value;
        }

        /// <summary>
        /// Injects all properties from the specified connection.
        /// </summary>
        public virtual void InjectFrom(IGenericDataConnection connection)
        {
            ConnectionType = connection.ConnectionType;
            Name = connection.Name;
            Status = connection.Status;
            // Copies the source's Id too, so after injecting, this object shares the source's
            // UniqueId and compares equal to it.
            Id = connection.Id;
            TimeStamp = connection.TimeStamp;

            // Merges rather than replaces: keys present here but absent in the source are kept.
            UpdateConfiguration(connection.Configuration);

            // Called last, after every value above has been assigned.
            StartChangeTracking();
        }

        public void UpdateConfiguration(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            foreach (KeyValuePair<string, string> kvp in configurationSettings)
                Configuration[kvp.Key] = kvp.Value;
        }

        public virtual void OpenConnectionForMultipleQueries()
        { }

        public virtual void CloseConnectionForMultipleQueries()
        { }

        public XElement ToXml()
        {
            var rootElement = new XElement("GenericDataConnection");
            rootElement.Add(
                new XAttribute("name", Name ?? string.Empty),
                new XAttribute("connectionType", ConnectionType ?? string.Empty),
                new XAttribute("uniqueId", UniqueId));

            if (TimeStamp.HasValue)
            {
                // Left out entirely when there is no time stamp, which FromXml reads back as null.
                rootElement.Add(new XAttribute("TimeStamp", TimeStamp.Value));
            }

            foreach (string key in Configuration.Keys)
            {
                var element = new XElement("ConfigurationEntry");
                element.Add(
                    new XElement("Key", key),
                    new XElement("Value", Configuration[key]));
                rootElement.Add(element);
            }

            return rootElement;
        }

        public override bool Equals(object obj)
        {
            // Only GenericDataConnection instances can be equal. The comparison is by UniqueId
            // alone and ignores name, type and configuration.
            return obj is GenericDataConnection && Equals(((GenericDataConnection)obj));
        }

        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(UniqueId))
            {
                return 0;
            }

            return UniqueId.GetHashCode();
        }

        public bool Equals(IGenericDataConnection other)
        {
            return UniqueId == other.UniqueId;
        }

        public override string ToString()
        {
            return Name;
        }

        public virtual object Clone()
        {
            // The factory creates a fresh Guid but then injects from this object, so the clone
            // ends up with this Id and equals the original.
            return _genericDataConnectionFactory.Clone(this);
        }

        protected override IVersionable GetVersionable()
        {
            return this;
        }
    }
}
