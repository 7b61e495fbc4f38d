namespace DocumentManagement.Contracts
{
    /// <summary>
    /// Specifically designed to capture the outcome from the close file service.
    /// <para />
    /// It serves to isolate the interface from upstream and downstream implementation details.
    /// </summary>
    public enum CloseFileResult
    {
        /// <summary>
        /// The outcome was successful closure of the file.
        /// </summary>
        Success,

        /// <summary>
        /// The execution was canceled.
        /// </summary>
        Cancelled
    }
}
