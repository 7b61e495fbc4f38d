/*
 * Supplies six message templates for custom validation rules, one for each add, update or remove
 * action with a passed or failed outcome. MessageFormatterBase picks one and fills it through
 * string.Format, so each resource acts as a composite format string whose {0} receives the name
 * text.
 */
using System.Diagnostics.CodeAnalysis;

namespace RefreshLinks.MessageFormatters
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506: Avoid excessive class coupling.", Justification = "CustomValidationRuleMessageFormatter: design ok")]
    internal sealed class CustomValidationRuleMessageFormatter : MessageFormatterBase
    {
        /// <summary>
        /// Each template is read from resources once, when the formatter is constructed, and kept
        /// for that instance's lifetime.
        /// </summary>
        protected override string AddedPassedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleAddedPassedMessage;

        protected override string UpdatedPassedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleUpdatedPassedMessage;

        protected override string RemovedPassedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleRemovedPassedMessage;

        protected override string AddedFailedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleAddedFailedMessage;

        protected override string UpdatedFailedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleUpdatedFailedMessage;

        protected override string RemovedFailedMessage
        {
            get;
        } = Properties.Resources.CustomValidationRuleRemovedFailedMessage;
    }
}
