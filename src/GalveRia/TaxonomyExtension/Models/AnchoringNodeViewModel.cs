/*
 * Presents one taxonomy node as an anchoring choice, copying its fields at construction. It keeps
 * the wider and narrower options consistent across all anchoring nodes of the owning properties
 * model. Selecting wider on one node disables wider on the others and lets them be narrower;
 * deselecting it reverses this. Every change to a wider or narrower selection asks the owning
 * model to rebuild its anchoring hierarchy.
 */
namespace GalveRia.TaxonomyExtension.Models
{
    using System.Linq;
    using Common.ViewModelInfrastructure;
    using ChangeTagProperties;
    using TaxonomyData;
    using TaxonomyData.Enums;

    public sealed class AnchoringNodeViewModel : ViewModel
    {
        private bool _isWiderSelected;
        private bool _isNarrowerSelected;
        /// <summary>
        /// Initially a node can be chosen as wider but not as narrower.
        /// </summary>
        private bool _isWiderEnabled = true;
        private bool _isNarrowerEnabled;
        private readonly ChangeTagPropertiesViewModel _dialogViewModel;

        internal AnchoringNodeViewModel(ChangeTagPropertiesViewModel dialogViewModel, TaxonomyNode taxonomyNode)
        {
            _dialogViewModel = dialogViewModel;
            Id = taxonomyNode.Id;
            Name = taxonomyNode.Name;
            Label = taxonomyNode.StandardLabel;
            Balance = taxonomyNode.Balance;
            PeriodType = taxonomyNode.PeriodType;
            IsManuallyCreated = taxonomyNode.IsManuallyCreated;
            LabelAndTechnicalName = taxonomyNode.LabelAndTechnicalName;
            DocumentationLabel = taxonomyNode.DocumentationLabel;
        }

        public string Id { get; }

        public string Name { get; }

        public string Label { get; }

        public string LabelAndTechnicalName { get; }

        public string DocumentationLabel { get; }

        public BalanceType Balance { get; }

        public PeriodType PeriodType { get; }

        public bool IsManuallyCreated { get; }

        public bool IsWiderSelected
        {
            get => _isWiderSelected;
            set
            {
                if (!SetValue(ref _isWiderSelected, value))
                {
                    return;
                }

                if (value)
                {
                    // Other nodes are matched by Name, not Id, so nodes sharing this node's Name
                    // are left untouched.
                    foreach (var node in _dialogViewModel.NonFilteredAnchoringNodes.Where(n => n.Name != Name))
                    {
                        node.IsWiderEnabled = false;
                        node.IsNarrowerEnabled = true;
                        node.IsNarrowerSelected = false;
                    }

                    // A node chosen as wider cannot also be narrower.
                    IsNarrowerEnabled = false;
                    IsNarrowerSelected = false;
                }
                else
                {
                    // When wider is cleared, every other node may become wider again, and narrower
                    // is disabled and cleared on all of them.
                    foreach (var node in _dialogViewModel.NonFilteredAnchoringNodes.Where(n => n.Name != Name))
                    {
                        node.IsWiderEnabled = true;
                        node.IsNarrowerEnabled = false;
                        node.IsNarrowerSelected = false;
                    }
                }

                // Clearing IsNarrowerSelected on another node also triggers that node's own
                // rebuild when the value changes, so one click can cause several rebuilds.
                _dialogViewModel.UpdateAnchoringHierarchy();
            }
        }

        public bool IsWiderEnabled
        {
            get => _isWiderEnabled;
            set => SetValue(ref _isWiderEnabled, value);
        }

        public bool IsNarrowerSelected
        {
            get => _isNarrowerSelected;
            set
            {
                if (!SetValue(ref _isNarrowerSelected, value))
                {
                    return;
                }

                // Only a real change of selection triggers a rebuild; setting the same value again
                // does nothing.
                _dialogViewModel.UpdateAnchoringHierarchy();
            }
        }

        public bool IsNarrowerEnabled
        {
            get => _isNarrowerEnabled;
            set => SetValue(ref _isNarrowerEnabled, value);
        }
    }
}
