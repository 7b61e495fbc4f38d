/*
 * Three sequence styles, with localizable descriptions formed as member name plus
 * SequenceTypeDescription, such as NumericalSequenceTypeDescription or
 * RomanNumeralSequenceTypeDescription.
 */
namespace Bookmarks.Enums
{
    internal enum SequenceType
    {
        [LocalizableDescription(nameof(Numerical) + "SequenceTypeDescription")]
        Numerical,
        [LocalizableDescription(nameof(Alphabetical) + "SequenceTypeDescription")]
        Alphabetical,
        [LocalizableDescription(nameof(RomanNumeral) + "SequenceTypeDescription")]
        RomanNumeral
    }
}
