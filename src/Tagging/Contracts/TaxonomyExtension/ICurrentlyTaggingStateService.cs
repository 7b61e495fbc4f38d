/*
 * Declares the extension sections available while tagging, the selected section, which can be read
 * and set, and that section's code.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using System.Collections.Generic;

    using TaxonomyData;

    public interface ICurrentlyTaggingStateService
    {
        IReadOnlyCollection<TaxonomyNode> ExtensionSections { get; }

        TaxonomyNode SelectedSection { get; set; }

        string SelectedSectionCode { get; }
    }
}
