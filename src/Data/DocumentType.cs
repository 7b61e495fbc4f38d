/*
 * NotSet is 0, so an unset DocumentType reads NotSet; only Template (1) and Report (2) carry
 * description keys.
 */
namespace Data
{
    using Common.Extensions;
    using Common.Helpers;

    public enum DocumentType : byte
    {
        NotSet = 0,

        [LocalizableDescription(nameof(Properties.Resources.EnumsDocumentTypeTemplate))]
        Template,

        [LocalizableDescription(nameof(Properties.Resources.EnumsDocumentTypeReport))]
        Report
    }
}
