namespace Data
{
    /// <summary>
    /// Enum that represents the progress of the refresh link operation
    /// </summary>
    public enum RefreshLinksStatus : byte
    {
        /// <summary>
        /// None is zero, so a default status means no refresh has been requested.
        /// </summary>
        None,

        /// <summary>
        /// The adapter execution has not started yet
        /// </summary>
        Waiting,

        /// <summary>
        /// In progress status
        /// </summary>
        InProgress,

        /// <summary>
        /// Adapter execution is done
        /// </summary>
        Done,

        /// <summary>
        /// Adapter execution failed
        /// </summary>
        Failed,

        /// <summary>
        /// Done with errors or user has cancelled the refresh operation
        /// </summary>
        AbortedOrDoneSomeErrors
    }
}
