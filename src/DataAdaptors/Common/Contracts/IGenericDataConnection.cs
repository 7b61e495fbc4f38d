using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Common;
using Common.Collections;
using Common.Enums;
using Common.ViewModelInfrastructure;

namespace DataAdaptors.Common.Contracts
{
    /// <summary>
    /// A connection of a document to a data source, identified by its id and kept with its
    /// string configuration; changes to it are tracked.
    /// </summary>
    public interface IGenericDataConnection : IVersionable, IChangeTrackingViewModel, ICloneable, IEquatable<IGenericDataConnection>
    {
        string Name { get; set; }

        DataAdaptorStatus Status { get; set; }

        IObservableDictionary<string, string> Configuration { get; }

        string UniqueId { get; }

        string ConnectionType { get; set; }

        /// <summary>
        /// The name used in messages, never blank.
        /// </summary>
        string MessageDisplayName { get; }

        bool AllowsAutomationPanelUpdate { get; }

        bool ConnectionSettingChanged { get; set; }

        void InjectFrom(IGenericDataConnection connection);

        void UpdateConfiguration(IEnumerable<KeyValuePair<string, string>> configurationSettings);

        void OpenConnectionForMultipleQueries();

        void CloseConnectionForMultipleQueries();

        XElement ToXml();
    }
}
