/*
 * Base for proxies that run an action or function. Any exception it throws is rethrown as whatever
 * the subclass's WrapException returns for it, so callers see the exception type the subclass
 * chooses.
 */
using System;

namespace Essbase.Data
{
    internal abstract class EssbaseProxyBase
    {
        protected abstract Exception WrapException(Exception exception);

        protected void HandleExceptions(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                throw WrapException(exception);
            }
        }

        protected TResult HandleExceptions<TResult>(Func<TResult> func)
        {
            try
            {
                return func();
            }
            catch (Exception exception)
            {
                throw WrapException(exception);
            }
        }
    }
}
