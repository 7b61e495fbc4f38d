/*
 * Declares one text-to-text operation for removing characters that XML does not allow.
 */
namespace FormatProviders.Xbrl.Export
{
    internal interface ITextFilteringService
    {
        string RemoveInvalidForXmlCharacters(string text);
    }
}
