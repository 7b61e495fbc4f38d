using Common.Constants;

namespace Common.Enums
{
    /// <summary>
    /// AllValuesAreZero suppresses content when every value is zero.
    /// </summary>
    public enum SuppressionConditionType
    {
        SeparateRule,
        AllValuesAreZero,
        // Other versions' members, which 032's suppression marker commands name.
        None,
        Or
    }
}
