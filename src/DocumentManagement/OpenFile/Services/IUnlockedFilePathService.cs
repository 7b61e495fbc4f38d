/*
 * Contract that asynchronously maps a file path to an UnlockedFilePathResult for opening.
 */
#region

using System.Threading.Tasks;

#endregion

namespace DocumentManagement.OpenFile.Services
{

	internal interface IUnlockedFilePathService
	{

		Task<UnlockedFilePathResult> GetUnlockedFilePathAsync(
			string filePath);

	}

}
