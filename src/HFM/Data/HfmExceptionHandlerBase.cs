/*
 * Runs an action or a function and rethrows any exception it raises as the exception the
 * subclass's WrapException produces.
 */
using System;

namespace HFM.Data
{
	public abstract class HfmExceptionHandlerBase
	{
		protected abstract Exception WrapException(Exception exception);

		protected void HandleExceptions(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				throw WrapException(ex);
			}
		}

		protected TResult HandleExceptions<TResult>(Func<TResult> func)
		{
			try
			{
				return func();
			}
			catch (Exception ex)
			{
				throw WrapException(ex);
			}
		}
	}
}
