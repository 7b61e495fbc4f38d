/*
 * Supplies six message templates for generic data connections, one for each add, update or remove
 * action with a passed or failed outcome. MessageFormatterBase chooses among them and passes the
 * choice to string.Format, so every resource works as a composite format string filled at {0}.
 */
using System.Diagnostics.CodeAnalysis;

namespace RefreshLinks.MessageFormatters
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "GenericDataConnectionMessageFormatter: design ok")]
    internal sealed class GenericDataConnectionMessageFormatter : MessageFormatterBase
    {
        protected override string AddedPassedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionAddedPassedMessage;

        protected override string UpdatedPassedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionUpdatedPassedMessage;

        protected override string RemovedPassedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionRemovedPassedMessage;

        /// <summary>
        /// The base class reads the failed templates only for an Error result and the passed ones
        /// above only for Success, and it reads each through these properties, whose values were
        /// set at construction.
        /// </summary>
        protected override string AddedFailedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionAddedFailedMessage;

        protected override string UpdatedFailedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionUpdatedFailedMessage;

        protected override string RemovedFailedMessage
        {
            get;
        } = Properties.Resources.GenericDataConnectionRemovedFailedMessage;
    }
}
