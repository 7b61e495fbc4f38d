using System;
using System.Collections.Generic;

namespace Essbase.Data.Interfaces
{
	/// <summary>
	/// Abstraction to communicate metadata/data from Essbase cube.
	/// </summary>
	public interface IEssbaseCommand: IDisposable
    {
		/// <summary>
		/// Returns a single value read by the command.
		/// </summary>
		object ReadValue();
        IReadOnlyList<object> ReadValues();
        void Read();
	}
}
