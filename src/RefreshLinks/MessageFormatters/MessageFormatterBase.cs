/*
 * Builds a status message for a synchronization outcome. GetMessage branches on the result, then
 * GetPassMessage or GetFailMessage branches on the action to pick one of six templates that a
 * subclass supplies. The chosen template goes to string.Format with a single argument: the item
 * name, optionally followed by quoted extra info. An unhandled result or action value throws
 * ArgumentOutOfRangeException instead of producing a message.
 */
using System;
using RefreshLinks.Contracts;

namespace RefreshLinks.MessageFormatters
{
    internal abstract class MessageFormatterBase : IMessageFormatter
    {
        /// <summary>
        /// Subclasses return composite format strings; string.Format receives one argument, so any
        /// index above {0} makes it throw FormatException.
        /// </summary>
        protected abstract string AddedPassedMessage
        {
            get;
        }

        protected abstract string UpdatedPassedMessage
        {
            get;
        }

        protected abstract string RemovedPassedMessage
        {
            get;
        }

        protected abstract string AddedFailedMessage
        {
            get;
        }

        protected abstract string UpdatedFailedMessage
        {
            get;
        }

        protected abstract string RemovedFailedMessage
        {
            get;
        }

        /// <summary>
        /// Only Success and Error are handled. Any other result value throws before the action is
        /// looked at.
        /// </summary>
        public string GetMessage(SynchronizationAction action, SynchronizationResult result, string name, string additionalInfo)
        {
            // A caller holding the concrete type must pass additionalInfo, because only
            // IMessageFormatter declares the null default.
            switch (result)
            {
                case SynchronizationResult.Success:
                    return GetPassMessage(action, name, additionalInfo);
                case SynchronizationResult.Error:
                    return GetFailMessage(action, name, additionalInfo);
                default:
                    throw new ArgumentOutOfRangeException("result", result, null);
            }
        }

        /// <summary>
        /// Used only for Success. It maps Add, Update and Remove to the matching passed template
        /// and throws for any other action value.
        /// </summary>
        private string GetPassMessage(SynchronizationAction action, string name, string additionalInfo)
        {
            switch (action)
            {
                case SynchronizationAction.Add:
                    return GetMessage(AddedPassedMessage, name, additionalInfo);
                case SynchronizationAction.Update:
                    return GetMessage(UpdatedPassedMessage, name, additionalInfo);
                case SynchronizationAction.Remove:
                    return GetMessage(RemovedPassedMessage, name, additionalInfo);
                default:
                    throw new ArgumentOutOfRangeException("action", action, null);
            }
        }

        /// <summary>
        /// Mirrors GetPassMessage for Error results, using the same action mapping over the failed
        /// templates and the same throw on other actions.
        /// </summary>
        private string GetFailMessage(SynchronizationAction action, string name, string additionalInfo)
        {
            switch (action)
            {
                case SynchronizationAction.Add:
                    return GetMessage(AddedFailedMessage, name, additionalInfo);
                case SynchronizationAction.Update:
                    return GetMessage(UpdatedFailedMessage, name, additionalInfo);
                case SynchronizationAction.Remove:
                    return GetMessage(RemovedFailedMessage, name, additionalInfo);
                default:
                    throw new ArgumentOutOfRangeException("action", action, null);
            }
        }

        /// <summary>
        /// Inserts the combined name text at {0} of the chosen template; a null template makes
        /// string.Format throw ArgumentNullException.
        /// </summary>
        private static string GetMessage(string message, string name, string additionalInfo)
        {
            return string.Format(message, GetMessage(name, additionalInfo));
        }

        /// <summary>
        /// Appends additionalInfo after a space, in double quotes, only when it has non-whitespace
        /// content. Name Rates with info v2 gives Rates "v2", while info null or " " gives just
        /// Rates. A null name concatenates as empty, so a null name with null info gives an empty
        /// string.
        /// </summary>
        private static string GetMessage(string name, string additionalInfo)
        {
            return name + (!string.IsNullOrWhiteSpace(additionalInfo) ? " \"" + additionalInfo + "\"" : string.Empty);
        }
    }
}
