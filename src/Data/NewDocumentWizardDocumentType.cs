/*
 * Document kinds in the new document wizard; NotSet is 0.
 */
namespace Data
{
    public enum NewDocumentWizardDocumentType : byte
    {
        NotSet = 0,

        Blank,

        BlankDPM,

        Template
    }
}
