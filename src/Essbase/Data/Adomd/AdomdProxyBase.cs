using System;
using Essbase.Data.Exceptions;
using Microsoft.AnalysisServices.AdomdClient;

namespace Essbase.Data.Adomd
{
    internal abstract class AdomdProxyBase : EssbaseProxyBase
    {
        /// <summary>
        /// Translates ADOMD failures into the typed errors; anything else is returned unchanged.
        /// </summary>
        protected override Exception WrapException(Exception exception)
        {
            // ReSharper disable once UseNullPropagation
            if (exception is AdomdConnectionException con)
            {
                if (con.ExceptionCause == ConnectionExceptionCause.AuthenticationFailed)
                {
                    return new EssbaseAuthenticationException(exception);
                }

                // Uses the inner message, which may be null when the connection error has no inner
                // exception.
                return new EssbaseConnectionException(con.InnerException?.Message, exception);
            }

            if (exception is AdomdErrorResponseException err)
            {
                return new EssbaseErrorResponseException(RemoveErrorCode(err.Message, err.ErrorCode), exception,
                    err.ErrorCode);
            }

            if (exception is AdomdCacheExpiredException)
            {
                return new EssbaseCacheExpiredException(exception);
            }

            return exception;
        }

        private string RemoveErrorCode(string message, int errorCode)
        {
            string code = errorCode.ToString();
            int index = message.IndexOf(code);
            if (index == -1)
            {
                return message;
            }

            // Removes the code plus one character on each side, e.g. "x (1054) y" with code 1054
            // becomes "x  y"; at either end of the message only the neighbouring character that
            // exists is removed.
            int start = Math.Max(0, index - 1);
            int end = Math.Min(message.Length, index + code.Length + 1);
            return message.Remove(start, end - start);
        }
    }
}
