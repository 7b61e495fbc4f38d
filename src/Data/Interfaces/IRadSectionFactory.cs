/*
 * Clones Telerik sections and copies section properties from the original onto the clone.
 */
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    public interface IRadSectionFactory
    {
        Section CloneSection(Section section);

        void RestoreProperties(Section originalSection, Section clonedSection);
    }
}
