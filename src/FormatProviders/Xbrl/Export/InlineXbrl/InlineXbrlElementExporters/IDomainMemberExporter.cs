/*
 * Writes one dimension member reference through the given writer; explicit members need only their
 * reference, while typed members also receive the IRatDocument.
 */
using Data;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IDomainMemberExporter
	{
		void ExportInlineXbrlExplicitDomainMember(IHtmlWriter writer, ExplicitDomainMemberReference explicitDomainMemberReference);

		void ExportInlineXbrlTypedDomainMember(IHtmlWriter writer, IRatDocument document, TypedDomainMemberReference typedDomainMemberReference);
	}
}
