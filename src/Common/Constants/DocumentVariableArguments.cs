/*
 * Argument strings for document variables: one for a text reference and one for a page reference.
 */
#region Usings

using Common.Enums;

#endregion

namespace Common.Constants
{
    public static class DocumentVariableArguments
    {
        public const string TextReference = "TextRef";
        public const string PageReference = "PageRef";
    }
}
