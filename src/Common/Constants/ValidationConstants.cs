namespace Common.Constants
{
    public static class ValidationConstants
    {
        /// <summary>
        /// Wildcard values; a rule with these applies to any entry point, row or sheet.
        /// </summary>
        public const string AnyEntryPointId = "any"; //any entry point is valid by default
        /// <summary>
        /// These contain spaces, so they cannot clash with real codes that have no spaces.
        /// </summary>
        public const string AnyRowCode = "ANY ROW"; //any row is valid for a given table identifier (without an explicit row code)
        public const string AnySheetCode = "ANY SHEET"; //any sheet is valid for a given table identifier (without an explicit sheet code)
    }
}
