/*
 * Describes one choice in a new-document wizard: a folder, a description, an image URI, a document
 * type and whether the choice is enabled, which defaults to true. Only Description can be changed
 * after construction.
 */
namespace Data
{
    public class NewDocumentWizardParameter
    {
        public NewDocumentWizardParameter(string folder, string description, string imageUri, NewDocumentWizardDocumentType documentType, bool isEnabled = true)
        {
            Description = description;
            Folder = folder;
            ImageUri = imageUri;
            DocumentType = documentType;
            IsEnabled = isEnabled;
        }

        public string Description { get; set; }
        public string Folder { get; }
        public string ImageUri { get; }
        public NewDocumentWizardDocumentType DocumentType { get; }

        public bool IsEnabled { get; }
    }
}
