/*
 * Extends the definition arc with dimensional attributes: the closed flag, context element, target
 * role and usability. It prints these after the inherited fields.
 */
using System.Text;

namespace TaxonomyData
{
    public class DimensionExtensionDefinitionArc : DefinitionArc
    {
        public bool IsClosed { get; set; }
        public ContextElementType ContextElement { get; set; }
        public string TargetRole { get; set; }
        public bool IsUsable { get; set; }

        /// <summary>
        /// Repeats the base field list rather than calling base.ToString(). A field added to
        /// DefinitionArc.ToString must also be added here to appear in this output.
        /// </summary>
        public override string ToString()
        {
            // The prefix uses the base class name, so output from this type also begins
            // "DefinitionArc :". It is told apart only by the four extra fields at the end.
            var sb = new StringBuilder()
                .Append(nameof(DefinitionArc) + " :");
            sb.AppendFormat($" {nameof(From)} : {{0}}", From);
            sb.AppendFormat($" {nameof(To)} : {{0}}", To);
            sb.AppendFormat($" {nameof(Order)} : {{0}}", Order);
            sb.AppendFormat($" {nameof(PreferredLabel)} : {{0}}", PreferredLabel);
            sb.AppendFormat($" {nameof(FromIsRoot)} : {{0}}", FromIsRoot);
            sb.AppendFormat($" {nameof(RoleId)} : {{0}}", RoleId);
            sb.AppendFormat($" {nameof(Use)} : {{0}}", Use);
            sb.AppendFormat($" {nameof(Priority)} : {{0}}", Priority);
            sb.AppendFormat($" {nameof(Arcrole)} : {{0}}", Arcrole);
            sb.AppendFormat($" {nameof(IsClosed)} : {{0}}", IsClosed);
            sb.AppendFormat($" {nameof(ContextElement)} : {{0}}", ContextElement);
            sb.AppendFormat($" {nameof(TargetRole)} : {{0}}", TargetRole);
            sb.AppendFormat($" {nameof(IsUsable)} : {{0}}", IsUsable);

            return sb.ToString();
        }
    }
}
