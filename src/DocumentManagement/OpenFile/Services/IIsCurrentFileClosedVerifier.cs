/*
 * Contract that asynchronously reports whether the current file ended up closed.
 */
#region

using System.Threading.Tasks;

#endregion

namespace DocumentManagement.OpenFile.Services
{

	internal interface IIsCurrentFileClosedVerifier
	{

		Task<bool> VerifyCurrentFileClosedAsync();

	}

}
