namespace DocumentManagement.Contracts
{
    /// <summary>
    /// Specifically designed to capture the outcome from the save service.
    /// <para />
    /// It serves to isolate the interface from upstream and downstream implementation details.
    /// </summary>
    public enum SaveFileResult
    {
        /// <summary>
        /// The outcome was successful.
        /// </summary>
        Success,
        
        /// <summary>
        /// The execution was canceled.
        /// </summary>
        Cancelled
    }
}
