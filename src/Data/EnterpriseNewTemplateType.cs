/*
 * Four creation choices stored in a byte and numbered 0 to 3 in declaration order, so
 * NewBlankTemplate is the default value.
 */
namespace Data
{
    using Common.Extensions;
    using Common.Helpers;

    /// <summary>
    /// Type of template creation requested to Enterprise edition
    /// </summary>
    public enum EnterpriseNewTemplateType : byte
    {
        /// <summary>
        /// Each member names its own resource key through nameof, so renaming a resource breaks the
        /// build rather than the label.
        /// </summary>
        [LocalizableDescription(nameof(Properties.Resources.EnumsEnterpriseNewDocumentTypeBlankTemplate))]
        NewBlankTemplate,

        [LocalizableDescription(nameof(Properties.Resources.EnterpriseNewDocumentTypeWord))]
        ImportWord,

        [LocalizableDescription(nameof(Properties.Resources.EnterpriseNewDocumentTypeXBRLHTML))]
        ImportHTMLOriXBRL,

        [LocalizableDescription(nameof(Properties.Resources.EnterpriseNewDocumentTypeRATemplate))]
        ImportRATemplate
    }
}
