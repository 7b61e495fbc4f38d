/*
 * NotSet is 0 and the default, followed by Demo 1, Evaluation 2 and Full 3; NotSet and Demo carry
 * IgnoreEnumMember, and NotSet has no description key.
 */
namespace Data
{
    using Common.Extensions;
    using Common.Helpers;

    public enum LicenseType : byte
    {
        [IgnoreEnumMember]
        NotSet = 0,

        [IgnoreEnumMember]
        [LocalizableDescription(nameof(Properties.Resources.EnumsLicenseTypeDemo))]
        Demo,

        [LocalizableDescription(nameof(Properties.Resources.EnumsLicenseTypeEvaluation))]
        Evaluation,

        [LocalizableDescription(nameof(Properties.Resources.EnumsLicenseTypeFull))]
        Full
    }
}
