using System.Text;

namespace TaxonomyData {
    /// <summary>
    /// A unit of presentation or calculation taxonomies.
    /// </summary>
    public class LinkbaseArc {
        /// <summary>
        /// The pseudo id of the locator whence the arc departs .
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// The pseudo id of the locator where the arc arrives.
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// defines relative position of the arc descendants with respect to its ancestors or siblings of same depth level. If unspecified, the order equals to 1. Same order values on the same level allowed but discouraged.
        /// </summary>
        public double Order { get; set; }

        /// <summary>
        /// Label role (only in presentation taxonomies, leave empty in calculation taxonomies).
        /// </summary>
        public string PreferredLabel { get; set; }

        /// <summary>
        /// If the start of the arc is the root.
        /// </summary>
        public bool FromIsRoot { get; set; }

        /// <summary>
        /// Arc role (only matter in calculation taxonomies).
        /// </summary>
        public string RoleId { get; set; }

        /// <summary>
        /// Whether the arc is optional or prohibited (only matter in calculation taxonomies).
        /// </summary>
        public string Use { get; set; }

        /// <summary>
        /// Not used by anything in this class; it is only written out by ToString.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Debug text listing every property on one line.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append($"{nameof(LinkbaseArc)} :");
            sb.Append($" {nameof(this.From)} : {this.From}");
            sb.Append($" {nameof(this.To)} : {this.To}");
            sb.Append($" {nameof(this.Order)} : {this.Order}");
            sb.Append($" {nameof(this.PreferredLabel)} : {this.PreferredLabel}");
            sb.Append($" {nameof(this.FromIsRoot)} : {this.FromIsRoot}");
            sb.Append($" {nameof(this.RoleId)} : {this.RoleId}");
            sb.Append($" {nameof(this.Use)} : {this.Use}");
            sb.Append($" {nameof(this.Priority)} : {this.Priority}");
            return sb.ToString();
        }
    }
}
