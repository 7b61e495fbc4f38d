using System;

namespace Data
{
	/// <summary>
	/// Event args for <see cref="IIssuerMessagesViewModel.RequestClose"/>
	/// </summary>
	public class RequestCloseEventArgs : EventArgs
	{
		/// <summary>
		/// Nullable, so it can carry true, false or no result.
		/// </summary>
		public bool? Value
		{
			get;
			set;
		}
	}
}
