using System;

using Telerik.Windows.Documents;

namespace Data
{
	/// <summary>
	/// Data object required for scroll to and select an area within rich text viewer.
	/// </summary>
	public class ScrollSelectionData : IDisposable
	{
		/// <summary>
		/// Start position within the document <b>(Telerik)</b>.
		/// </summary>
		public DocumentPosition Start
		{
			get;
			set;
		}

		/// <summary>
		/// End position within the document <b>(Telerik)</b>.
		/// </summary>
		public DocumentPosition End
		{
			get;
			set;
		}

		/// <summary>
		/// Start position within the document <b>(DevExpress)</b>.
		/// </summary>
		public DevExpress.XtraRichEdit.API.Native.DocumentPosition StartPosition
		{
			get;
			set;
		}

		/// <summary>
		/// End position within the document <b>(DevExpress)</b>.
		/// </summary>
		public DevExpress.XtraRichEdit.API.Native.DocumentPosition EndPosition
		{
			get;
			set;
		}

		#region IDisposable implementation.

		private bool _isDisposed;

		/// <summary>
		/// Calling this again does nothing, because of the flag.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed) return;
			this.Dispose(true);
			GC.SuppressFinalize(this);
			_isDisposed = true;
		}

		protected void Dispose(bool disposeUnmanagedObjects)
		{
			// False is a no-op; the class has no finalizer of its own.
			if (!disposeUnmanagedObjects) return;

			if (this.Start != null)
			{
				this.Start.Dispose();
				this.Start = null;
			}

			// Only the Telerik positions are disposed and cleared. The DevExpress StartPosition
			// and EndPosition are left untouched.
			if (this.End == null) return;
			this.End.Dispose();
			this.End = null;
		}

		#endregion
	}
}
