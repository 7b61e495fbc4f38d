/*
 * Adds a definition-linkbase arc role to the inherited arc fields and renders all of them as one
 * readable line.
 */
using System.Text;

namespace TaxonomyData
{
    public class DefinitionArc : LinkbaseArc
    {
        public DefinitionArcRole Arcrole { get; set; }

        /// <summary>
        /// Each field is appended as " Name : value" after a "DefinitionArc :" prefix. A null value
        /// formats as an empty string, so the field name still appears.
        /// </summary>
        public override string ToString()
        {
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

            return sb.ToString();
        }
    }
}
