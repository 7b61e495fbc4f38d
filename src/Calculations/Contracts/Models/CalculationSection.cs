using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using EnsureThat;
using MoreLinq;
using SuccincT.Options;

namespace Calculations.Contracts.Models
{
    public sealed class CalculationSection : TreeNodeViewModel, IIndexable
    {
        /// <summary>
        /// Matches the dotted digits inside square brackets, e.g. "[1.2.3a]" gives "1.2.3" with "a"
        /// captured in group char.
        /// </summary>
        private static readonly Regex SectionCodeRegex =
            new Regex(@"(?<=\[)\d+(?:\.\d+)*(?=(?<char>[a-z]?)\])", RegexOptions.Compiled);

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationSection"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <exception cref="EnsureException">Thrown when any argument is <c>null</c> or blank.</exception>
        public CalculationSection(string id)
            : this(id, new CalculationNode[0])
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationSection"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="calculations">The calculations.</param>
        /// <exception cref="EnsureException">Thrown when any argument is <c>null</c> or blank.</exception>
        public CalculationSection(string id, IEnumerable<CalculationNode> calculations)
            : this(id, GetSectionCode(id), calculations)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationSection"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="code">The code.</param>
        /// <param name="calculations">The calculations.</param>
        /// <exception cref="EnsureException">Thrown when any argument is <c>null</c> or blank.</exception>
        public CalculationSection(string id, string code, IEnumerable<CalculationNode> calculations)
        {
            Ensure.That(id, nameof(id)).IsNotNullOrWhiteSpace();
            // When the code comes from GetSectionCode, an id with no usable segment fails here.
            Ensure.That(code, nameof(code)).IsNotNullOrWhiteSpace();
            Ensure.That(calculations, nameof(calculations)).IsNotNull();

            Id = id;
            Code = code;
            Calculations = calculations.InitializeIndexableCollection();
            Calculations.CollectionChanged += OnCalculationsChanged;

            // Top-level calculations of a section have no parent node, which ends GetPath at them.
            ResetParentNode(Calculations);
        }

        /// <summary>
        /// Gets an id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets a code which is derived from <see cref="Id" /> value.
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Gets or sets a label.
        /// </summary>
        public string Label
        {
            get => _label;
            set => SetValue(ref _label, value);
        }

        /// <summary>
        /// Gets or sets an order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets a collection of calculation nodes.
        /// </summary>
        public ObservableCollection<CalculationNode> Calculations { get; }

        /// <summary>
        /// Gets or sets the source order.
        /// </summary>
        public int SourceOrder { get; set; }

        /// <summary>
        /// Returns all calculation nodes.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}"/> of <see cref="CalculationNode"/>.</returns>
        public IEnumerable<CalculationNode> GetAllCalculationNodes()
        {
            return Calculations.SelectMany(c => c.GetAllNodesFromSubtree());
        }

        /// <summary>
        /// Tries to get a common code from label in a format '[&lt;code&gt;]' (e.g., '[1.2.3.4]').
        /// </summary>
        /// <returns><see cref="Option{T}"/> of <see cref="string"/> which represents the code.</returns>
        public Option<string> TryGetCommonCodeFromLabel()
        {
            // A label with no match gives an empty string, which becomes None.
            return Label.AsStringOption().FastMap(l => SectionCodeRegex.Match(l).Value.AsStringOption());
        }

        /// <summary>
        /// Tries to get a unique code from label in a format '[&lt;code&gt;]' (e.g., '[1.2.3.4]').
        /// </summary>
        /// <returns><see cref="Option{T}"/> of <see cref="string"/> which represents the code.</returns>
        public Option<string> TryGetUniqueCodeFromLabel()
        {
            return Label.AsStringOption().FastMap(
                l =>
                {
                    var match = SectionCodeRegex.Match(l);
                    if (!match.Success)
                    {
                        return Option<string>.None();
                    }

                    // The optional trailing letter is appended, e.g. "[1.2.3a]" gives "1.2.3a"
                    // while the common code is "1.2.3".
                    return match.Value + match.Groups["char"].Value;
                });
        }

        /// <summary>
        /// Changes a section id.
        /// </summary>
        /// <param name="newSectionId">The new section id.</param>
        public void ChangeSectionId(string newSectionId)
        {
            Id = newSectionId;
            // The code is re-derived so it stays in step with the new id; a label-based code is
            // not consulted.
            Code = GetSectionCode(newSectionId);

            foreach (var c in Calculations)
            {
                // Every node in every subtree gets the new id so nodes never point at the old
                // section.
                c.ChangeSectionIdInSubtree(newSectionId);
            }
        }

        public override string ToString()
        {
            return Label;
        }

        protected override void ChangeExpansionState(bool isExpanded)
        {
            IsExpanded = isExpanded;

            foreach (var calculationNode in Calculations)
            {
                if (isExpanded)
                {
                    calculationNode.ExpandAll();
                }
                else
                {
                    calculationNode.CollapseAll();
                }
            }
        }

        private static string GetSectionCode(string sectionId)
        {
            // Picks the segment with the most digits and dots; e.g. "abc/12.3-x" splits into abc,
            // 12.3, x and yields "12.3"; on a tie MaxBy returns the first.
            return sectionId.Split(new[] {"/", "-"}, StringSplitOptions.RemoveEmptyEntries)
                            .MaxBy(rp => rp.Count(c => char.IsDigit(c) || c == '.')).First();
        }

        private static void OnCalculationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollectionHelper.OnIndexableCollectionChanged<CalculationNode>(sender, e);

            // Only added or replaced items are detached from any parent.
            if (e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Replace)
            {
                return;
            }

            ResetParentNode(e.NewItems.Cast<CalculationNode>());
        }

        private static void ResetParentNode(IEnumerable<CalculationNode> calculationNodes)
        {
            foreach (var calculationNode in calculationNodes)
            {
                // Nodes moved in from another node's children lose their parent link here.
                calculationNode.ParentNode = null;
            }
        }

        private string _label;
    }
}
