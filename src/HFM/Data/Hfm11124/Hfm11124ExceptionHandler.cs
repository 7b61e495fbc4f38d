/*
 * Maps transport errors and 11124 service faults to the program's own exception types.
 * WrapException tries each converter in turn and returns the first non-null result, or the
 * original exception when none applies. The order matters: faults with the known authentication,
 * cluster or application codes are matched before the catch-all for any service fault. The broad
 * communication check comes last because in WCF both endpoint-not-found errors and faults are also
 * communication exceptions.
 */
using System;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using HFM.Data.Exceptions;
using HFM.Properties;
using EndpointNotFoundException = System.ServiceModel.EndpointNotFoundException;
using ServerTooBusyException = System.ServiceModel.ServerTooBusyException;

namespace HFM.Data.Hfm11124
{
    internal abstract class Hfm11124ExceptionHandler : HfmExceptionHandlerBase
    {
        /// <summary>
        /// These codes are compared exactly against the fault detail's errorCode in AsHfmException.
        /// </summary>
        private const string AuthenticationErrorCode = "EPMHFM-65542";
        private const string WrongClusterErrorCode = "EPMHFM-65538";
        private const string WrongApplicationErrorCode = "EPMHFM-65550";


        protected override Exception WrapException(Exception exception)
            => AsEndpointConnectionException(exception)
                ?? AsAuthenticationException(exception)
                ?? AsWrongApplicationException(exception)
                ?? AsInvalidPovException(exception)
                ?? AsConnectionInterruptedException(exception)
                ?? exception;


        private ConnectionException AsEndpointConnectionException(Exception exception)
        {
            if (!(exception is EndpointNotFoundException))
            {
                return null;
            }

            // Pulls the first run of text starting with http, up to whitespace, out of the message
            // so the endpoint address can be shown. The result is an empty string if none is
            // found.
            string address = Regex.Match(exception.Message, @"http[^\s]+").Value;
            return CreateConnectionException(string.Format(Resources.EndpointNotFoundError, address), exception);
        }

        private AuthenticationException AsAuthenticationException(Exception exception)
        {
            var hfmError = AsHfmException(exception, AuthenticationErrorCode);
            if (hfmError == null)
            {
                return null;
            }

            return new AuthenticationException(hfmError.Message, hfmError);
        }

        private ResponseException AsInvalidPovException(Exception exception)
        {
            var hfmError = exception as System.ServiceModel.FaultException<HFM.Hfm11124WebService.HFMException>;
            if (hfmError == null)
            {
                return null;
            }

            // Any service fault that reaches this point becomes a ResponseException carrying the
            // detail message.
            return new ResponseException(hfmError.Detail.message, hfmError);
        }

        private ConnectionException AsConnectionInterruptedException(Exception exception)
        {
            // ServerTooBusyException and any other CommunicationException map to one generic
            // interrupted-connection message.
            if (!(exception is ServerTooBusyException) && !(exception is System.ServiceModel.CommunicationException))
            {
                return null;
            }

            return CreateConnectionException(Resources.ConnectionInterruptedError, exception);
        }

        private ConnectionException AsWrongApplicationException(Exception exception)
        {
            // A wrong cluster and a wrong application both become a ConnectionException with the
            // fault's own message.
            var hfmError = AsHfmException(exception, WrongClusterErrorCode) ?? AsHfmException(exception, WrongApplicationErrorCode);
            if (hfmError == null)
            {
                return null;
            }

            return new ConnectionException(hfmError.Message, hfmError);
        }


        private ConnectionException CreateConnectionException(string message, Exception innerException)
        {
            // Appends the inner exception's message on a new line. With no inner exception the
            // details are null, and the text simply ends in a newline.
            string details = innerException.InnerException?.Message;
            return new ConnectionException(message + "\n" + details, innerException);
        }

        private System.ServiceModel.FaultException<HFM.Hfm11124WebService.HFMException> AsHfmException(Exception exception, string errorCode)
        {
            var hfmError = exception as System.ServiceModel.FaultException<HFM.Hfm11124WebService.HFMException>;
            // Returns the fault only when it is a service fault whose detail carries exactly this
            // code.
            if (hfmError == null || hfmError.Detail.errorCode != errorCode)
            {
                return null;
            }

            return hfmError;
        }
    }
}
