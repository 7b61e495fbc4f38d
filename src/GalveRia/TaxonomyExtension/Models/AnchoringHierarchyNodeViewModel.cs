/*
 * Holds the three label texts of one entry in the anchoring hierarchy tree. The texts are fixed at
 * construction, while Children is a mutable list, so the tree can be built by adding into it
 * afterwards.
 */
namespace GalveRia.TaxonomyExtension.Models
{
    using System.Collections.Generic;
    using Common.ViewModelInfrastructure;

    public sealed class AnchoringHierarchyNodeViewModel : ViewModel
    {
        public AnchoringHierarchyNodeViewModel(string label, string labelAndTechnicalName, string documentationLabel)
        {
            Label = label;
            LabelAndTechnicalName = labelAndTechnicalName;
            DocumentationLabel = documentationLabel;
        }

        public List<AnchoringHierarchyNodeViewModel> Children { get; } = new List<AnchoringHierarchyNodeViewModel>();

        public string Label { get; }

        public string LabelAndTechnicalName { get; }

        public string DocumentationLabel { get; }
    }
}
