/*
 * Translates WCF exceptions raised by the web service clients into the library's own connection,
 * authentication and error-response exceptions. WrapException tries each converter in turn and
 * takes the first non-null result, falling back to the original exception. The fault-text
 * converters check whether a FaultException message contains a marker, then keep only its trailing
 * part as the new message.
 */
namespace Essbase.Data.Web
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Text.RegularExpressions;
    using Exceptions;
    using Properties;

    internal abstract class WebProxyBase : EssbaseProxyBase
    {
        private const string WrongCredetialsCode = "(1051293)";
        private const string WrongServerCode = "(1042003)";
        private const string DatabaseErrorPrefix = "java.lang.";

        /// <summary>
        /// Order matters. EndpointNotFoundException and FaultException both derive from
        /// CommunicationException, so the interruption check must run last or it would claim them.
        /// The marker-based fault checks must also come before the catch-all fault conversion.
        /// </summary>
        protected override Exception WrapException(Exception exception) =>
            AsEndpointConnectionException(exception) ??
            AsAuthenticationException(exception) ??
            AsFaultConnectionException(exception) ??
            AsDatabaseErrorResponseException(exception) ??
            AsFaultResponseException(exception) ??
            AsConnectionInterruptedException(exception) ??
            exception;

        private EssbaseConnectionException AsEndpointConnectionException(Exception exception)
        {
            if (!(exception is EndpointNotFoundException))
                return null;

            var endpointMessage =Regex.Match(exception.Message, "http[^\\s]+").Value;
            // A null inner message adds nothing after the newline, because string concatenation
            // treats null as empty.
            var internalExceptionMessage = exception.InnerException?.Message;

            return new EssbaseConnectionException(
                string.Format(Resources.WebProxyEndpointNotFound, endpointMessage) + "\n" + internalExceptionMessage,
                exception);
        }

        private EssbaseConnectionException AsConnectionInterruptedException(Exception exception)
        {
            if (!(exception is ServerTooBusyException) && !(exception is CommunicationException))
                return null;

            var internalExceptionMessage = exception.InnerException?.Message;

            return new EssbaseConnectionException("Connection has been interrupted.\n" + internalExceptionMessage, exception);
        }

        private EssbaseAuthenticationException AsAuthenticationException(Exception exception)
        {
            var faultMessage = GetSpecifiedFaultMessage(exception, WrongCredetialsCode);

            if (faultMessage == null)
                return null;

            // Keeps the text after the last colon. For example, "a: b: text" becomes "text", and a
            // message with no colon is kept whole, trimmed.
            var message = faultMessage.Split(':').Last().Trim();

            return new EssbaseAuthenticationException(message, exception);
        }

        private EssbaseConnectionException AsFaultConnectionException(Exception exception)
        {
            var faultMessage = GetSpecifiedFaultMessage(exception, WrongServerCode);

            if (faultMessage == null)
                return null;

            var message = faultMessage.Split(':').Last().Trim();

            return new EssbaseConnectionException(message, exception);
        }

        private EssbaseErrorResponseException AsDatabaseErrorResponseException(Exception exception)
        {
            var faultMessage = GetSpecifiedFaultMessage(exception, DatabaseErrorPrefix);

            if (faultMessage == null)
                return null;

            // Keeps the text after the last occurrence of the prefix. For example, "x
            // java.lang.Foo: bar" becomes "Foo: bar".
            var message = faultMessage.Split(new[] { DatabaseErrorPrefix }, StringSplitOptions.None).Last().Trim();

            return new EssbaseErrorResponseException(message, exception);
        }

        private string GetSpecifiedFaultMessage(Exception exception, string errorName)
        {
            var fault = exception as FaultException;

            if (fault == null)
                return null;

            var faultMessage = fault.Message;

            // The Contains match is ordinal and case-sensitive. Exceptions that are not faults
            // always yield null.
            return !faultMessage.Contains(errorName) ? null : faultMessage;
        }

        private EssbaseErrorResponseException AsFaultResponseException(Exception exception) =>
            !(exception is FaultException) ? null : new EssbaseErrorResponseException(exception);
    }
}
