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
        SelectFile
    }
}
