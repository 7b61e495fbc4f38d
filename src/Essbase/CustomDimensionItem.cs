/*
 * Wraps a cube dimension, or a blank placeholder that stands for no dimension, as a bindable list
 * item. The public constructor requires a non-null dimension. CreateBlank uses the private
 * constructor, which leaves Dimension unset and sets IsBlank. The Name, UniqueName and DisplayText
 * getters check IsBlank first, so a blank item never reads Dimension. DimensionType is the only
 * mutable state and feeds the label built in DisplayText.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Common.ViewModelInfrastructure;

using EnsureThat;

using Essbase.Data.Interfaces;
using Essbase.Properties;

using JetBrains.Annotations;

namespace Essbase
{
    public class CustomDimensionItem : ViewModel
    {
        // ReSharper disable once InconsistentNaming
        [CanBeNull]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Legacy")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private global::Data.MappingIdentifierType? _dimensionType;

        public IEssbaseDimension Dimension { get; }

        public bool IsBlank { get; }

        public string Name => this.IsBlank
            ? Resources.CustomDimensionItemNoneDimensionText
            : this.Dimension.Name;

        public string UniqueName =>this.IsBlank
            ? string.Empty
            : this.Dimension.UniqueName;

        [CanBeNull]
        public global::Data.MappingIdentifierType? DimensionType
        {
            get => _dimensionType;
            set
            {
                // SetValue returns false when the value is unchanged, so the extra notification
                // below fires only on a real change. DisplayText is computed, so without that
                // notification bound views would keep the old label.
                if (!SetValue(ref _dimensionType, value, nameof(DimensionType)))
                {
                    return;
                }

                // dimension type updated, so update view
                OnPropertyChanged(nameof(DisplayText));
            }
        }

        /// <summary>
        /// Reads Dimension.Name in every branch; a blank item shows the resource text for no
        /// dimension instead.
        /// </summary>
        public string DisplayText => this.IsBlank ? this.Name : this.DimensionType switch
        {
            global::Data.MappingIdentifierType.EntityIdentifier => string.Format(Resources.CustomDimensionEntityText, this.Dimension.Name),
            global::Data.MappingIdentifierType.PeriodYear => string.Format(Resources.CustomDimensionPeriodYearText, this.Dimension.Name),
            global::Data.MappingIdentifierType.PeriodMonth => string.Format(Resources.CustomDimensionPeriodMonthText, this.Dimension.Name),
            global::Data.MappingIdentifierType.UnitValue => string.Format(Resources.CustomDimensionUnitText, this.Dimension.Name),
            _ => this.Dimension.Name,
        };

        public CustomDimensionItem([NotNull] IEssbaseDimension dimension)
        {
            Ensure.That(dimension, nameof(dimension)).IsNotNull();

            this.Dimension = dimension;
        }

        private CustomDimensionItem() { this.IsBlank = true; }

        /// <summary>
        /// Each call returns a new blank instance, so blank items are not shared between lists.
        /// </summary>
        public static CustomDimensionItem CreateBlank() => new CustomDimensionItem();
    }
}
