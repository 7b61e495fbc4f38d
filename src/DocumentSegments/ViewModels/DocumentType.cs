/*
 * Document kind, report or template, as used by the view models.
 */
namespace DocumentSegments.ViewModels
{
    internal enum DocumentType
    {
        Report,

        Template
    }
}
