/*
 * Holds the common data of a definition-tree node: labels, id, name, order and flags. Only
 * DisplayLabel and IsExpanded route their setters through the inherited SetValue. The other
 * properties are plain auto-properties and raise no notification of their own.
 */
using Common.ViewModelInfrastructure;

namespace TaxonomyData
{
    public class DefinitionNode : NotifyPropertyChanged
    {
        private string _displayLabel;
        private bool _isExpanded;

        public string LabelInEnglish { get; set; } = string.Empty;
        public bool IsAbstract { get; set; }
        public bool IsUsable { get; set; }
        public string DisplayLabel
        {
            get => _displayLabel;
            set => SetValue(ref _displayLabel, value);
        }
        public string Id { get; set; }
        public double Order { get; set; }
        public string Name { get; set; }
        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetValue(ref _isExpanded, value);
        }
    }
}
