using Common.Constants;

namespace Common.Enums
{
    /// <summary>
    /// AllValuesAreZero suppresses content when every value is zero.
    /// </summary>
    public enum SuppressionConditionType
    {
        SeparateRule,
        AllValuesAreZero
    }
}
