/*
 * Bindable base for taxonomy tree nodes, holding identity and label data plus search and highlight
 * state. DisplayLabel, SearchOpacity, GlowSize and GlowColor go through the inherited SetValue;
 * the other properties are plain auto-properties without change notification.
 */
using System;
using System.Windows.Media;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using SuccincT.Functional;
using TaxonomyData.Enums;

namespace TaxonomyData
{
    public abstract class TaxonomyNodeBase : NotifyPropertyChanged
    {
        protected TaxonomyNodeBase()
        {
        }

        /// <summary>
        /// Id, Type and the label strings default to empty strings, while Name defaults to null.
        /// </summary>
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsUsable { get; set; }
        public bool IsExpanded { get; set; }
        public string Type { get; set; } = string.Empty;

        private string _displayLabel = string.Empty;
        public string DisplayLabel
        {
            get => _displayLabel;
            set => SetValue(ref _displayLabel, value);
        }

        /// <summary>
        /// Computed on each read; for example, label 'Cash' and id 'c1' give 'Cash', then a
        /// newline, then 'c1'.
        /// </summary>
        public string Tooltip
        {
            get { return DisplayLabel + Environment.NewLine + Id; }
        }
        public string StandardLabel { get; set; } = string.Empty;
        public string DocumentationLabel { get; set; } = string.Empty;
        public PeriodRole LabelType { get; set; } = PeriodRole.NotApplicable;
        public LabelRole LabelRole { get; set; }
        public PeriodType PeriodType { get; set; }
        public SubstitutionGroupType SubstitutionGroup { get; set; }
        /// <summary>
        /// Starts at 1, which is fully opaque; GlowSize starts at 0 and GlowColor transparent, so
        /// no highlight shows by default.
        /// </summary>
        private double _searchOpacity = 1;
        public double SearchOpacity
        {
            get => _searchOpacity;
            set => SetValue(ref _searchOpacity, value);
        }

        private int _glowSize;
        public int GlowSize
        {
            get => _glowSize;
            set => SetValue(ref _glowSize, value);
        }

        private Color _glowColor = Colors.Transparent;
        public Color GlowColor
        {
            get => _glowColor;
            set => SetValue(ref _glowColor, value);
        }

        /// <summary>
        /// Returns Id alone, so the result is empty for a node whose Id was never set.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}
