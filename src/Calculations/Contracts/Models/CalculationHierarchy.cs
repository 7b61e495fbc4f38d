using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Helpers;
using EnsureThat;

namespace Calculations.Contracts.Models
{
    /// <summary>
    ///     Severity > Section > Root
    /// </summary>
    public sealed class CalculationHierarchy : TreeNodeViewModel
    {
        /// <summary>
        /// Gets an empty <see cref="CalculationHierarchy"/> instance.
        /// </summary>
        public static CalculationHierarchy Empty { get; } = CreateEmpty(severity: "Severity");

        /// <summary>
        ///     Initializes a new instance of the <see cref="CalculationHierarchy" /> class.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="calculationSections">The calculation sections.</param>
        /// <exception cref="EnsureException">Thrown when any argument is <c>null</c> or blank.</exception>
        public CalculationHierarchy(string severity, IEnumerable<CalculationSection> calculationSections)
        {
            // Severity must be non-blank; the static Empty instance relies on this by passing a
            // fixed non-blank severity.
            Ensure.That(severity, nameof(severity)).IsNotNullOrWhiteSpace();
            Ensure.That(calculationSections, nameof(calculationSections)).IsNotNull();

            Severity = severity;
            // The sections are copied into an indexable collection, so later changes to the source
            // sequence are not reflected here.
            CalculationSections = calculationSections.InitializeIndexableCollection();
            // The handler keeps the index of each section in step when sections are added, removed
            // or moved after construction.
            CalculationSections.CollectionChanged += ObservableCollectionHelper.OnIndexableCollectionChanged<CalculationSection>;
        }

        /// <summary>
        ///     Gets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public string Severity { get; }

        /// <summary>
        /// Label is never set by the constructor, so ToString returns null until a label is
        /// assigned.
        /// </summary>
        public string Label
        {
            get => _label;
            set => SetValue(ref _label, value);
        }

        private string _label;

        /// <summary>
        ///     Gets the calculation sections.
        /// </summary>
        /// <value>The calculation sections.</value>
        public ObservableCollection<CalculationSection> CalculationSections { get; }

        /// <summary>
        /// Returns all calculation nodes.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/> of <see cref="CalculationNode"/>.</returns>
        public IEnumerable<CalculationNode> GetAllCalculationNodes()
        {
            // This is lazily evaluated, so each enumeration walks the sections as they are at that
            // moment.
            return CalculationSections.SelectMany(cs => cs.GetAllCalculationNodes());
        }

        /// <summary>
        ///     Deconstructs this instance into its components, so that it can be introduced to the current application by
        ///     deconstruction declaration.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <param name="calculationSections">The calculation sections.</param>
        public void Deconstruct(out string severity, out ICollection<CalculationSection> calculationSections)
        {
            severity = Severity;
            // The live observable collection is handed out, so callers that add to it change this
            // hierarchy.
            calculationSections = CalculationSections;
        }

        /// <summary>
        ///     Expands all.
        /// </summary>
        public override void ExpandAll()
        {
            // The hierarchy flag is set here because ChangeExpansionState only walks the sections
            // and never sets the hierarchy's own IsExpanded.
            IsExpanded = true;
            base.ExpandAll();
        }

        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Collapsing leaves the hierarchy's own IsExpanded untouched; only ExpandAll sets it.
        /// </summary>
        protected override void ChangeExpansionState(bool isExpanded)
        {
            foreach (var calculationSection in CalculationSections)
            {
                if (isExpanded)
                {
                    calculationSection.ExpandAll();
                }
                else
                {
                    calculationSection.CollapseAll();
                }
            }
        }

        /// <summary>
        /// Creates a new empty <see cref="CalculationHierarchy"/> instance.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <returns><see cref="CalculationHierarchy"/>.</returns>
        /// <exception cref="EnsureException">Thrown when <paramref name="severity"/> is <c>null</c> or blank.</exception>
        public static CalculationHierarchy CreateEmpty(string severity)
        {
            // Every call yields a new instance with no sections, unlike the shared Empty property.
            return new CalculationHierarchy(severity, Enumerable.Empty<CalculationSection>());
        }
    }
}
