/*
 * A node in a tree of weighted calculation items that is read from and written to XML. Children
 * nest recursively under a Children element, which is left out when empty. Parent is not
 * serialized and is not set by any member here. GetCalculationsWithChildren walks the tree to
 * collect the branch nodes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;
using MoreLinq;

namespace Calculations.Models.Hierarchy
{
    public sealed class Calculation
    {
        public Calculation()
        {
            Children = new List<Calculation>();
        }

        /// <summary>
        /// Id is the one text value not checked, and Children is copied into a new list.
        /// </summary>
        public Calculation(string id, decimal weight, string value, string label, string sourceId, IEnumerable<Calculation> children)
        {
            Ensure.That(value).IsNotNullOrWhiteSpace();
            Ensure.That(label).IsNotNullOrWhiteSpace();
            Ensure.That(sourceId).IsNotNullOrWhiteSpace();
            Ensure.That(children).IsNotNull();

            Id = id;
            Weight = weight;
            Value = value;
            SourceId = sourceId;
            Label = label;
            Children = children.ToList();
        }

        [XmlIgnore]
        public Calculation Parent { get; set; }

        [XmlAttribute, DefaultValue("")]
        public string Id { get; set; }

        [XmlAttribute]
        public decimal Weight { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string SourceId { get; set; }

        [XmlArray("Children")]
        [XmlArrayItem("Calculation")]
        public List<Calculation> Children { get; set; }

        /// <summary>
        /// XmlSerializer calls this to decide whether to write the Children element; both
        /// constructors set Children to a list.
        /// </summary>
        public bool ShouldSerializeChildren()
        {
            return Children.Any();
        }

        public IEnumerable<Calculation> GetCalculationsWithChildren()
        {
            return GetCalculationsWithChildren(this);
        }

        /// <summary>
        /// Pre-order walk that skips leaves: a root with children A (no children) and B (child C)
        /// yields the root, then B.
        /// </summary>
        static IEnumerable<Calculation> GetCalculationsWithChildren(Calculation calculation)
        {
            if (!calculation.Children.Any())
            {
                return Enumerable.Empty<Calculation>();
            }

            return new[] {calculation}.Concat(calculation.Children.SelectMany(GetCalculationsWithChildren));
        }
    }
}
