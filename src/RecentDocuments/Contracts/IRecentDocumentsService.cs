namespace RecentDocuments.Contracts
{
	/// <summary>
	/// Interface for RecentDocumentsService
	/// </summary>
	public interface IRecentDocumentsService
	{
		/// <summary>
		/// Attempt to add a file to this user's list of recent documents.
		/// </summary>
		void TryAddToRecentDocuments(string filePath);
	}
}
