/*
 * Writes the entity, period and scenario children of an xbrli:context element. Entity and period
 * are looked up by id in the document, and because Single is used each id must match exactly one
 * record. Segment and scenario share one helper that wraps dimension members in a named xbrli
 * container. That helper passes each member to the domain member exporter, choosing the explicit
 * or typed method by the reference's runtime type. An empty segment or scenario set produces no
 * container at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class ContextChildElementExporter : IContextChildElementExporter
    {
        private readonly IDomainMemberExporter _domainMemberExporter;

        public ContextChildElementExporter(IDomainMemberExporter domainMemberExporter)
        {
            Ensure.That(domainMemberExporter, nameof(domainMemberExporter))
                .IsNotNull();

            _domainMemberExporter = domainMemberExporter;
        }

        public void ExportInlineXbrlEntity(IHtmlWriter writer, Data.IRatDocument document, string entityId, ISet<Data.BaseDomainMemberReference> domainMemberReferences)
        {
            // Throws if no entity, or more than one entity, has this id.
            var entity = document.Entities.Single(e => e.Id == entityId);
            writer.StartTag("xbrli", "entity", "http://www.xbrl.org/2003/instance");
            WriteEntityIdentifier(writer, entity);
            // The segment goes inside entity, after identifier; with no dimension members it is
            // left out rather than written empty.
            if (domainMemberReferences.Any())
            {
                WriteDomainMembersContent(writer, document, "segment", domainMemberReferences);
            }
            writer.EndTag();
        }

        public void ExportInlineXbrlPeriod(IHtmlWriter writer, Data.IRatDocument document, string periodId)
        {
            var period = document.Periods.Single(p => p.Id == periodId);
            writer.StartTag("xbrli", "period", "http://www.xbrl.org/2003/instance");
            // Only Instant and Duration are handled; any other type leaves xbrli:period empty.
            switch (period.Type)
            {
                case TaxonomyData.Enums.PeriodType.Instant:
                    // An instant uses StartDate as its single date.
                    WriteDate(writer, "instant", period.StartDate);
                    break;
                case TaxonomyData.Enums.PeriodType.Duration:
                    WriteDate(writer, "startDate", period.StartDate);
                    // A duration needs EndDate to hold a value.
                    WriteDate(writer, "endDate", period.EndDate.Value);
                    break;
            }
            writer.EndTag();
        }

        public void ExportInlineXbrlScenarioContent(IHtmlWriter writer, Data.IRatDocument document, ISet<Data.BaseDomainMemberReference> scenarioContent)
        {
            if (!scenarioContent.Any()) return;
            WriteDomainMembersContent(writer, document, "scenario", scenarioContent);
        }

        private static void WriteEntityIdentifier(IHtmlWriter writer, Data.XbrlEntity entity)
        {
            writer.StartTag("xbrli", "identifier", "http://www.xbrl.org/2003/instance");
            // The scheme URI goes in the scheme attribute, and the identifier text follows as
            // element content.
            writer.AddAttribute("scheme", entity.Scheme.SchemeUri);
            writer.WriteValue(entity.EntityIdentifier);
            writer.EndTag();
        }

        private void WriteDomainMembersContent(IHtmlWriter writer, Data.IRatDocument document, string contentName, System.Collections.Generic.IEnumerable<Data.BaseDomainMemberReference> domainMemberReferences)
        {
            writer.StartTag("xbrli", contentName, "http://www.xbrl.org/2003/instance");
            foreach (var domainMember in domainMemberReferences)
            {
                // Any reference that is neither explicit nor typed is skipped, while the container
                // is still written.
                switch (domainMember)
                {
                    case Data.ExplicitDomainMemberReference explicitDomainMemberReference:
                        _domainMemberExporter.ExportInlineXbrlExplicitDomainMember(writer, explicitDomainMemberReference);
                        break;
                    case Data.TypedDomainMemberReference typedDomainMemberReference:
                        // Typed members also need the document, to resolve their typed domain
                        // item.
                        _domainMemberExporter.ExportInlineXbrlTypedDomainMember(writer, document, typedDomainMemberReference);
                        break;
                }
            }
            writer.EndTag();
        }

        private static void WriteDate(IHtmlWriter writer, string elementName, DateTime date)
        {
            writer.StartTag("xbrli", elementName, "http://www.xbrl.org/2003/instance");
            // Only the date part is written, as yyyy-MM-dd; any time of day is dropped.
            writer.WriteValue(XmlConvert.ToString(date, "yyyy-MM-dd"));
            writer.EndTag();
        }
    }
}
