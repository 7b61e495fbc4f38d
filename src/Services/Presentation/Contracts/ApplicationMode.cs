namespace Services.Presentation.Contracts
{
    /// <summary>
    /// Which feature set the application runs with. All means both are enabled.
    /// </summary>
    public enum ApplicationMode
    {
        ReportAutomation,
        XBRLTagging,
        All,
        DataCapture,
        SelectFile,

        // Modes of other versions, which the shell's files compare against; Initialize never
        // picks them.
        SegmentSplitter,
        RunTime,
        AdvancedData,
        Automatic,
        Value,
        Client
    }
}
