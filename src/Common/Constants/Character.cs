namespace Common.Constants
{
    /// <summary>
    /// Single characters the parts trim or split on.
    /// </summary>
    public static class Character
    {
        public const char ForwardSlash = '/';
    }
}
