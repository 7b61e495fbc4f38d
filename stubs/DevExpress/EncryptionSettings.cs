// Stands in for DevExpress RichEdit's EncryptionSettings: the password a document is saved with.
// The stand-in document server keeps it but does not encrypt.
namespace DevExpress.XtraRichEdit
{
    public class EncryptionSettings
    {
        public EncryptionSettings(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
