/*
 * Contract for the parts written inside an inline XBRL context: the entity, identified by id and
 * carrying a set of domain member references; the period, identified by id; and the scenario
 * content, built from such a set. Each method writes through the IHtmlWriter it is handed and also
 * receives the IRatDocument.
 */
using System.Collections.Generic;
using Data;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
	internal interface IContextChildElementExporter
	{
		void ExportInlineXbrlEntity(IHtmlWriter writer, IRatDocument document, string entityId, ISet<BaseDomainMemberReference> domainMemberReferences);

		void ExportInlineXbrlPeriod(IHtmlWriter writer, IRatDocument document, string periodId);

		void ExportInlineXbrlScenarioContent(IHtmlWriter writer, IRatDocument document, ISet<BaseDomainMemberReference> scenarioContent);
	}
}
