/*
 * Document kind, report or template; the view models declare a separate enum alike.
 */
namespace DocumentSegments.Models
{
    internal enum DocumentType
    {
        Report,

        Template
    }
}
