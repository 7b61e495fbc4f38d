/*
 * Supplies six message templates for mapping tables, one for each add, update or remove action
 * with a passed or failed outcome. MessageFormatterBase selects one and fills its {0} through
 * string.Format with the name text.
 */
using System.Diagnostics.CodeAnalysis;

namespace RefreshLinks.MessageFormatters
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "MappingTableMessageFormatter: design ok")]
    internal sealed class MappingTableMessageFormatter : MessageFormatterBase
    {
        /// <summary>
        /// Like the other initializers here, this is evaluated once per instance, so the resource
        /// value is fixed when the formatter is created.
        /// </summary>
        protected override string AddedPassedMessage
        {
            get;
        } = Properties.Resources.MappingTableAddedPassedMessage;

        protected override string UpdatedPassedMessage
        {
            get;
        } = Properties.Resources.MappingTableUpdatedPassedMessage;

        protected override string RemovedPassedMessage
        {
            get;
        } = Properties.Resources.MappingTableRemovedPassedMessage;

        protected override string AddedFailedMessage
        {
            get;
        } = Properties.Resources.MappingTableAddedFailedMessage;

        protected override string UpdatedFailedMessage
        {
            get;
        } = Properties.Resources.MappingTableUpdatedFailedMessage;

        protected override string RemovedFailedMessage
        {
            get;
        } = Properties.Resources.MappingTableRemovedFailedMessage;
    }
}
