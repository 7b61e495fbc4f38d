namespace Common.Enums
{
    /// <summary>
    /// Adaptors start as Unvalidated until a test gives Pass or Fail.
    /// </summary>
    public enum DataAdaptorStatus : byte
    {
        Unvalidated,
        Pass,
        Fail,
        // Other versions' files (032's formatted tables dialog) name this member.
        Complete
    }
}
