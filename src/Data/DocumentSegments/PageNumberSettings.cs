namespace Data.DocumentSegments
{
    /// <summary>
    /// Page numbering of a section: by default it continues from the previous section, otherwise it
    /// starts at StartAt.
    /// </summary>
    public sealed class PageNumberSettings
    {
        public bool ContinueFromPreviousSection { get; set; } = true;

        public int StartAt { get; set; } = 1;
    }
}
