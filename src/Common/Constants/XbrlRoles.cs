namespace Common.Constants
{
    /// <summary>
    /// Standard footnote role and arcrole, and the default extended link role.
    /// </summary>
    public static class XbrlRoles
    {
        public const string Footnote = "http://www.xbrl.org/2003/role/footnote";
        public const string FootnoteArc = "http://www.xbrl.org/2003/arcrole/fact-footnote";

        public const string Link = "http://www.xbrl.org/2003/role/link";
    }
}
