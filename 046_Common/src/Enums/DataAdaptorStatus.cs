namespace Common.Enums
{
    /// <summary>
    /// Adaptors start as Unvalidated until a test gives Pass or Fail.
    /// </summary>
    public enum DataAdaptorStatus : byte
    {
        Unvalidated,
        Pass,
        Fail
    }
}
