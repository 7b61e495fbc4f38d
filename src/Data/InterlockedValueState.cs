namespace Data
{
    /// <summary>
    /// What holds a repository's data: nothing (the zero a new repository starts with), a save or
    /// a search.
    /// </summary>
    internal enum InterlockedValueState
    {
        FreeContext,
        Save,
        Search
    }
}
