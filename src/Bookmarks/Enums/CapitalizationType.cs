/*
 * Letter-case options, with localizable descriptions formed as member name plus
 * CapitalizationTypeDescription, e.g. LowerCaseCapitalizationTypeDescription.
 */
namespace Bookmarks.Enums
{
    internal enum CapitalizationType
    {
        [LocalizableDescription(nameof(LowerCase) + "CapitalizationTypeDescription")]
        LowerCase,
        [LocalizableDescription(nameof(UpperCase) + "CapitalizationTypeDescription")]
        UpperCase
    }
}
