/*
 * An immutable bundle of a connection, the parent multi-adaptor view model and a show-table flag.
 */
using EnsureThat;
using OneStream.Models;

namespace OneStream.MultiDataAdaptorConfiguration
{
    public sealed class MultiAdaptorTableViewModelParameters
    {
        /// <summary>
        /// Connection and parent must be non-null, and Ensure throws otherwise; showTable is stored
        /// without any check.
        /// </summary>
        public MultiAdaptorTableViewModelParameters(OneStreamDataConnection connection ,MultiAdaptorConfigurationViewModel parent, bool showTable)
        {
            Ensure.That(connection, "connection").IsNotNull();
            Ensure.That(parent, "parent").IsNotNull();

            Connection = connection;
            Parent = parent;
            ShowTable = showTable;
        }

        public OneStreamDataConnection Connection { get; }

        public MultiAdaptorConfigurationViewModel Parent { get; }

        public bool ShowTable { get; }
    }
}
