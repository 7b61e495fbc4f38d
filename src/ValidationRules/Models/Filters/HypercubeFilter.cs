/*
 * Filter tied to one hypercube role. The role must be non-blank, and complement is always false.
 */
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class HypercubeFilter : FilterBase
    {
        public HypercubeFilter()
        { 
        }

        public HypercubeFilter(string role)
            : base(false)
        {
            Ensure.That(role, nameof(role)).IsNotNullOrWhiteSpace();

            Role = role;
        }

        #region Properties

        [XmlAttribute]
        public string? Role { get; set; }

        #endregion
    }
}
