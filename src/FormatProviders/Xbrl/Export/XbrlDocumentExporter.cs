/*
 * Writes an XBRL instance document for one tagged document to a stream, and returns the namespace
 * prefixes the writer used along the way. Export stores the document and year in fields.
 * ExportDocumentInternal then builds an XmlWriter, wraps it in an HtmlDocumentWriter and writes
 * the document start. The xbrli:xbrl root is written either directly or through a callback handed
 * to an envelope exporter. Inside the root the order is: namespace declarations, schemaRefs,
 * contexts, units, footnote links, top-level tuples with their nested facts, and then the
 * remaining non-tuple facts. The writer, document, year and date cache are instance fields shared
 * by all the private methods, so Export must run first and calls on one instance must not overlap.
 */
using AngleSharp;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Extensions;
using Common;
using Common.Constants;
using Common.Extensions;
using Common.Helpers;
using MoreLinq;
using Data;
using Data.Enums;
using Data.Extensions;
using Data.Interfaces;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Export.Contracts.Models;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Tagging.Contracts;
using TaxonomyData;
using TaxonomyData.Enums;

namespace FormatProviders.Xbrl.Export
{
    /// <summary>
    /// Keeps per-export state in mutable fields. A second Export call on the same instance replaces
    /// the document, year and writer of the first.
    /// </summary>
    internal sealed class XbrlDocumentExporter : IXbrlDocumentExporter
    {
        private readonly IValidationService _validationService;
        private readonly IDuplicateFactsService _duplicateFactsService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ITextFilteringService _textFilteringService;
        /// <summary>
        /// Created anew for each export in ExportDocumentInternal. Every private writing method
        /// relies on it being set by then.
        /// </summary>
        private HtmlDocumentWriter _writer;
        /// <summary>
        /// Set by Export and read by nearly every writing method. This is the single source of
        /// contexts, units, tags, tuples, footnotes and namespaces.
        /// </summary>
        private IRatDocument _ratDocument;
        private string _year;
        /// <summary>
        /// Maps each distinct DateTime to its yyyy-MM-dd text. It is never cleared, so entries
        /// accumulate across every export done by this instance.
        /// </summary>
        private readonly IDictionary<DateTime, string> _xbrlFormattedDateTimeCache = new Dictionary<DateTime, string>();
        /// <summary>
        /// Separator for custom attribute keys of the form prefix:name, used in
        /// WriteCustomAttributes.
        /// </summary>
        private static readonly char[] XmlAttributeNamespaceDelimeters = { ':' };

        public XbrlDocumentExporter(IValidationService validationService,
                                    IDuplicateFactsService duplicateFactsService,
                                    IDocumentTaxonomyFinder documentTaxonomyFinder,
                                    ITextFilteringService textFilteringService)
        {
            // Each dependency is checked before assignment, so a null argument fails construction
            // instead of causing a later failure in the middle of an export.
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(duplicateFactsService, "duplicateFactsService").IsNotNull();
            Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
            Ensure.That(textFilteringService, "textFilteringService").IsNotNull();

            _validationService = validationService;
            _duplicateFactsService = duplicateFactsService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _textFilteringService = textFilteringService;
        }

        /// <summary>
        /// Only the Year and ExtensionPackageFileNameBase values of exportSettings are used. Year
        /// later feeds the extension schema reference lookup.
        /// </summary>
        public ISet<string> Export(IRatDocument document, Stream output, XmlFormatSettings settings, ExportSettings exportSettings, Option<XmlEnvelope> xmlEnvelope)
        {
            _ratDocument = document;
            _year = exportSettings.Year;

            return ExportDocumentInternal(output, settings, exportSettings.ExtensionPackageFileNameBase, xmlEnvelope);
        }

        /*
         * The routine returns a set of namespace prefixes and aliases which were used during the export process.
         */
        private ISet<string> ExportDocumentInternal(Stream output, XmlFormatSettings format, string extensionPackageFileNameBase, Option<XmlEnvelope> xmlEnvelope)
        {
            // The using block disposes the XmlWriter after the export. The stream is passed to
            // XmlWriter.Create with default settings, so it is not closed here and stays owned by
            // the caller.
            using (var xmlWriter = CreateXmlWriter(output, format))
            {
                _writer = new HtmlDocumentWriter(xmlWriter);
                WriteDocumentStartAndCreationInfo(xmlEnvelope);

                // With an envelope, the writer and a callback that writes the report are given to
                // XmlEnvelopeExporter. Without one, the report follows the document start
                // directly.
                xmlEnvelope.MatchExec(
                    xe => new XmlEnvelopeExporter(_writer, xe, () =>
                          ExportXbrlReport(format, extensionPackageFileNameBase)).Export(),
                    () => ExportXbrlReport(format, extensionPackageFileNameBase));

                // Flushes buffered output into the stream before the prefixes are returned and the
                // writer is disposed.
                xmlWriter.Flush();

                return _writer.UsedPrefixes;
            }
        }

        private static XmlWriter CreateXmlWriter(Stream output, XmlFormatSettings format)
        {
            // CheckCharacters makes the writer throw on characters that are illegal in XML, which
            // is why plain text fact values are filtered before writing. OmitDuplicates drops
            // repeated namespace declarations. The byte order mark and XML declaration follow the
            // format settings.
            var settings = new XmlWriterSettings
            {
                CheckCharacters = true,
                ConformanceLevel = ConformanceLevel.Document,
                Encoding = new UTF8Encoding(format.UseByteOrderMark),
                Indent = true,
                NamespaceHandling = NamespaceHandling.OmitDuplicates,
                NewLineHandling = NewLineHandling.None,
                NewLineOnAttributes = false,
                OmitXmlDeclaration = !format.UseXMLHeader,
            };

            return XmlWriter.Create(output, settings);
        }

        private void WriteDocumentStartAndCreationInfo(Option<XmlEnvelope> xmlEnvelope)
        {
            _writer.WriteStartDocument();

            // Generator information is written only when there is no envelope. The creation
            // comment below is written in both cases.
            if (!xmlEnvelope.HasValue)
            {
                _writer.WriteInstanceGeneratorInformation();
            }
            _writer.WriteComment($"Instance document produced by {ApplicationInfo.Name} (vendor.example) version {ApplicationInfo.Version}");
        }

        private void ExportXbrlReport(XmlFormatSettings format, string extensionPackageFileNameBase)
        {
            // Everything written from here on nests inside this root element.
            _writer.StartTag("xbrli", "xbrl", "http://www.xbrl.org/2003/instance");

            WriteXmlNamespacesForXbrlElement();
            // The finally block closes the root element even when a section throws. The exception
            // still propagates to the caller.
            try
            {
                WriteXbrlHeaderElements(extensionPackageFileNameBase);
                WriteFootnotes();
                WriteTupleTags();

                // Facts inside tuples were already written by WriteTupleTags, so only facts
                // outside tuples go through the duplicate filter here.
                var xbrlTags = _ratDocument.XbrlTags.GetNonTupleTags();
                WriteNonTupleTags(xbrlTags, format);
            }
            finally
            {
                _writer.EndTag();
            }
        }

        private void WriteFootnotes()
        {
            // The taxonomy language is looked up once and used as xml:lang on every footnote.
            var taxonomyLanguage = GetTaxonomyLanguage(_ratDocument);

            foreach (var xbrlFootnote in _ratDocument.XbrlFootnotes.Items)
            {
                WriteFootnote(xbrlFootnote, taxonomyLanguage);
            }
        }

        private string GetTaxonomyLanguage(IRatDocument document)
        {
            var taxonomy = _documentTaxonomyFinder.GetTaxonomy(document);
            return taxonomy.Language;
        }

        /// <summary>
        /// Each footnote gets its own footnoteLink holding a resource, a locator and an arc. XLink
        /// labels are scoped to their extended link, so the fixed locator label can repeat across
        /// footnotes without clashing. The locator href points at the fact's id, which
        /// WriteTagIdIfUseInFootnotesRelationship writes with the same ToNcName conversion so the
        /// two match.
        /// </summary>
        private void WriteFootnote(IXbrlFootnote footnote, string language)
        {
            _writer.StartLinkTag("footnoteLink");
            _writer.AddXLinkAttribute("type", "extended");
            _writer.AddXLinkAttribute("role", "http://www.xbrl.org/2003/role/link");

            _writer.StartLinkTag("footnote");
            _writer.AddXLinkAttribute("type", "resource");
            _writer.AddXLinkAttribute("label", footnote.Id.ToNcName());
            _writer.AddXLinkAttribute("role", "http://www.xbrl.org/2003/role/footnote");
            _writer.AddXmlAttribute("lang", language);
            // The content is wrapped in a CDATA section and written raw, so markup inside it is
            // not escaped. Null content becomes an empty CDATA section.
            _writer.WriteRawValue(new XCData(footnote.Content ?? string.Empty).ToString(SaveOptions.DisableFormatting));
            _writer.EndTag();

            _writer.StartLinkTag("loc");
            _writer.AddXLinkAttribute("type", "locator");
            _writer.AddXLinkAttribute("label", "footnoteRelationshipLocator");
            _writer.AddXLinkAttribute("href", "#" + footnote.TagId.ToNcName());
            _writer.EndTag();

            _writer.StartLinkTag("footnoteArc");
            _writer.AddXLinkAttribute("type", "arc");
            _writer.AddXLinkAttribute("from", "footnoteRelationshipLocator");
            _writer.AddXLinkAttribute("to", footnote.Id.ToNcName());
            _writer.AddXLinkAttribute("arcrole", "http://www.xbrl.org/2003/arcrole/fact-footnote");
            _writer.EndTag();

            _writer.EndTag();
        }

        private void WriteTupleTags()
        {
            // Only tuples with an empty TupleRef are top-level. Nested tuples are reached through
            // recursion in WriteTuple.
            foreach (var tuple in _ratDocument.XbrlTuples.Items.Where(tuple => string.IsNullOrEmpty(tuple.TupleRef)))
            {
                WriteTuple(tuple);
            }
        }

        /// <summary>
        /// Recursively writes one tuple element containing its child facts and child tuples.
        /// </summary>
        private void WriteTuple(IXbrlDisplayItem tuple, int currentTupleTagIndex = 1)
        {
            var xbrlElementDetail = GetXbrlElementDetail(tuple.ElementName);
            _writer.StartTag(xbrlElementDetail.Alias, xbrlElementDetail.Element, xbrlElementDetail.Uri);

            // Children are the facts and tuples whose TupleRef equals this tuple's id. Union also
            // removes items that compare equal.
            var childItems = _ratDocument.XbrlTags.GetTagsByTupleRef(tuple.Id).Cast<IXbrlDisplayItem>().Union(_ratDocument.XbrlTuples.GetTuplesByTupleRef(tuple.Id));

            // OrderBy interleaves facts and tuples by TupleOrder and keeps the input order for
            // ties.
            foreach (var displayItem in childItems.OrderBy(item => item.TupleOrder))
            {
                switch (displayItem)
                {
                    // Facts inside tuples are written without format settings, so the decimal
                    // truncation limit falls back to -1.
                    case XbrlTagData xbrlTag:
                        WriteXbrlTag(xbrlTag);
                        currentTupleTagIndex++;
                        break;
                    // Any display item that is neither a fact nor a tuple is skipped silently.
                    case IXbrlTuple childTuple:
                        WriteTuple(childTuple, currentTupleTagIndex);
                        break;
                }
            }

            _writer.EndTag();
        }

        /// <summary>
        /// Splits a qualified name such as ns:Revenue into alias ns and element Revenue, then
        /// resolves the alias to its URI among the document namespaces. A name without a colon
        /// throws IndexOutOfRangeException. Any parts after a second colon are ignored.
        /// </summary>
        private XbrlElementDetail GetXbrlElementDetail(string elementName)
        {
            var referenceDataElements = elementName.Split(':');
            var nsAlias = referenceDataElements[0];
            var reference = referenceDataElements[1];

            var ns = _ratDocument.XmlNamespaces.FirstOrDefault(n => n.Alias == nsAlias);
            // An alias that is not declared in the document aborts the export with
            // ArgumentException.
            if (ns == null)
            {
                throw new ArgumentException("Namespace reference for namespace with alias '" + nsAlias + "' does not exist in the document.");
            }

            return new XbrlElementDetail { Alias = ns.Alias, Uri = ns.Uri, Element = reference };
        }

        private void WriteNonTupleTags(IEnumerable<IXbrlTag> nonTupleTags, XmlFormatSettings settings)
        {
            // filter out duplicated facts (where value is duplicated but the fact ids are different)
            var filteredFacts = _duplicateFactsService.FilterOutDuplicatedFacts(nonTupleTags, _ratDocument);

            // OfType keeps only the IXbrlTag items returned by the duplicate filter and drops any
            // other type.
            foreach (var xbrlTag in filteredFacts.OfType<IXbrlTag>())
            {
                WriteXbrlTag(xbrlTag, settings);
            }
        }

        private void WriteXmlNamespacesForXbrlElement()
        {
            // Must run before the loop so that an extension namespace added here is declared on
            // the root.
            _ratDocument.AddNamespaceForExtensionIfNeeded();

            foreach (var xmlNamespace in _ratDocument.XmlNamespaces)
            {
                _writer.AddAttribute("xmlns", xmlNamespace.Alias, null, xmlNamespace.Uri);
            }

            // xbrldi is always declared, because explicit and typed dimension members in contexts
            // are written in it.
            _writer.AddAttribute("xmlns", "xbrldi", null, "http://xbrl.org/2006/xbrldi");

            // Only the first measure for each distinct prefix is declared, and the prefix is
            // lowercased when it is written.
            foreach (var measure in GetXbrlMeasuresWithUniqueNamespaces())
            {
                _writer.AddAttribute("xmlns", measure.NamespacePrefix.ToLower(), null, measure.NamespaceUri);
            }
        }

        private void WriteXbrlHeaderElements(string extensionPackageFileNameBase)
        {
            WriteXbrlReferencesElements(extensionPackageFileNameBase);
            WriteXbrlResourcesElements();
        }

        private void WriteXbrlReferencesElements(string extensionPackageFileNameBase)
        {
            // One schemaRef is written per taxonomy. When the author settings return an extension
            // schema reference, that one reference replaces the href in every iteration.
            foreach (var identifier in _ratDocument.TaxonomyReferences.GetAllTaxonomies())
            {
                var taxonomyRef = _ratDocument.AuthorSettings.TryGetTaxonomyExtensionSchemaRef(extensionPackageFileNameBase, _year, out var taxonomyExtensionRef)
                    ? taxonomyExtensionRef
                    : identifier.SchemaReference;

                // schemaRef is written in the link namespace, with the xlink href and type
                // attributes the XBRL instance schema requires.
                _writer.StartTag("schemaRef", "http://www.xbrl.org/2003/linkbase");
                _writer.AddAttribute("xlink", "href", "http://www.w3.org/1999/xlink", taxonomyRef);
                _writer.AddAttribute("xlink", "type", "http://www.w3.org/1999/xlink", "simple");
                _writer.EndTag();
            }
        }

        private void WriteXbrlResourcesElements()
        {
            foreach (var context in _ratDocument.Contexts)
            {
                WriteInlineXbrlContextElement(context);
            }

            foreach (var unit in _ratDocument.Units)
            {
                WriteInlineXbrlUnitElement(unit);
            }
        }

        private void WriteInlineXbrlUnitElement(XbrlUnit unit)
        {
            // Units that no fact references are left out of the instance entirely.
            if (GetUnitRefCount(unit) <= 0)
            {
                return;
            }

            _writer.StartTag("xbrli", "unit", "http://www.xbrl.org/2003/instance");
            _writer.AddAttribute("id", unit.Id);

            // A divide unit repeats its numerator measure NumeratorExponent times and its
            // denominator measure DenominatorExponent times. For example, a numerator exponent of
            // 2 writes two identical measure elements. An exponent of zero or less writes none.
            if (unit.IsDivide)
            {
                _writer.StartTag("xbrli", "divide", "http://www.xbrl.org/2003/instance");

                _writer.StartTag("xbrli", "unitNumerator", "http://www.xbrl.org/2003/instance");
                for (var i = 0; i < unit.NumeratorExponent; i++)
                {
                    WriteInlineXbrlMeasureElement(unit.Numerator);
                }

                _writer.EndTag();

                _writer.StartTag("xbrli", "unitDenominator", "http://www.xbrl.org/2003/instance");
                for (var i = 0; i < unit.DenominatorExponent; i++)
                {
                    WriteInlineXbrlMeasureElement(unit.Denominator);
                }
                _writer.EndTag();

                _writer.EndTag();
            }
            else
            {
                // A simple unit writes only the numerator, repeated by its exponent. The
                // denominator is ignored.
                for (var i = 0; i < unit.NumeratorExponent; i++)
                {
                    WriteInlineXbrlMeasureElement(unit.Numerator);
                }
            }

            _writer.EndTag();
        }

        private int GetUnitRefCount(XbrlUnit unit)
        {
            // The number of facts whose unitRef is this unit's id. WriteInlineXbrlUnitElement uses
            // it only as a zero test.
            var tags = _ratDocument.XbrlTags.GetTagsByUnitRef(unit.Id);
            return tags.Count;
        }

        private void WriteInlineXbrlMeasureElement(TaxonomyData.XbrlMeasure xbrlMeasure)
        {
            _writer.StartTag("xbrli", "measure", "http://www.xbrl.org/2003/instance");
            _writer.WriteValue(xbrlMeasure.GetXbrlValue());
            _writer.EndTag();
        }

        private void WriteInlineXbrlContextElement(TagContext context)
        {
            // Entity, period and scenario are written in the order the XBRL context schema
            // requires, with the segment nested inside the entity.
            _writer.StartTag("xbrli", "context", "http://www.xbrl.org/2003/instance");
            _writer.AddAttribute("id", context.Id);

            WriteInlineXbrlEntity(context.EntityRef, context.SegmentContent);
            WriteInlineXbrlPeriod(context.PeriodRef);
            WriteInlineXbrlScenarioContent(context.ScenarioContent);

            _writer.EndTag();
        }

        private void WriteInlineXbrlScenarioContent(ISet<BaseDomainMemberReference> scenarioContent)
        {
            // An empty scenario set writes no scenario element at all.
            if (scenarioContent.Any())
            {
                _writer.StartTag("xbrli", "scenario", "http://www.xbrl.org/2003/instance");

                foreach (var domainMember in scenarioContent)
                {
                    // Members of any other reference type are skipped.
                    switch (domainMember)
                    {
                        case ExplicitDomainMemberReference explicitDomainMember:
                            WriteInlineXbrlExplicitDomainMember(explicitDomainMember);
                            break;
                        case TypedDomainMemberReference typedDomainMember:
                            WriteInlineXbrlTypedDomainMember(typedDomainMember);
                            break;
                    }
                }

                _writer.EndTag();
            }
        }

        private void WriteInlineXbrlPeriod(string periodUid)
        {
            // Period is mandatory
            var period = _ratDocument.Periods.Single(periodRed => periodRed.Id == periodUid);

            _writer.StartTag("xbrli", "period", "http://www.xbrl.org/2003/instance");
            // An instant takes its date from StartDate. A duration reads EndDate.Value, which
            // throws if EndDate is null. Any other period type leaves the period element empty.
            switch (period.Type)
            {
                case PeriodType.Instant:
                    _writer.StartTag("xbrli", "instant", "http://www.xbrl.org/2003/instance");
                    _writer.WriteValue(FormatDateValueForExport(period.StartDate));
                    _writer.EndTag();
                    break;
                case PeriodType.Duration:
                    _writer.StartTag("xbrli", "startDate", "http://www.xbrl.org/2003/instance");
                    _writer.WriteValue(FormatDateValueForExport(period.StartDate));
                    _writer.EndTag();

                    _writer.StartTag("xbrli", "endDate", "http://www.xbrl.org/2003/instance");
                    _writer.WriteValue(FormatDateValueForExport(period.EndDate.Value));
                    _writer.EndTag();
                    break;
            }
            _writer.EndTag();
        }

        private void WriteInlineXbrlEntity(string entityUid, ISet<BaseDomainMemberReference> segmentContent)
        {
            // Entity is mandatory
            var entity = _ratDocument.Entities.Single(entityRef => entityRef.Id == entityUid);

            _writer.StartTag("xbrli", "entity", "http://www.xbrl.org/2003/instance");

            _writer.StartTag("xbrli", "identifier", "http://www.xbrl.org/2003/instance");
            _writer.AddAttribute("scheme", entity.Scheme.SchemeUri);
            _writer.WriteValue(entity.EntityIdentifier);
            _writer.EndTag();

            // The segment element is written only when the context has segment members.
            if (segmentContent.Any())
            {
                _writer.StartTag("xbrli", "segment", "http://www.xbrl.org/2003/instance");

                foreach (var domainMember in segmentContent)
                {
                    switch (domainMember)
                    {
                        case ExplicitDomainMemberReference explicitDomainMember:
                            WriteInlineXbrlExplicitDomainMember(explicitDomainMember);
                            break;
                        case TypedDomainMemberReference typedDomainMember:
                            WriteInlineXbrlTypedDomainMember(typedDomainMember);
                            break;
                    }
                }

                _writer.EndTag();
            }

            _writer.EndTag();
        }

        private void WriteInlineXbrlTypedDomainMember(TypedDomainMemberReference typedDomainMemberReference)
        {
            // A typed member whose item cannot be found stops the export with ArgumentException
            // instead of writing an empty dimension.
            var typedDomainItem = _ratDocument.TypedDomainItems.TryFind(typedDomainMemberReference.TypedReferenceObjectId);
            if (typedDomainItem != null)
            {
                _writer.StartTag("xbrldi", "typedMember", "http://xbrl.org/2006/xbrldi");
                _writer.AddAttribute("dimension", typedDomainMemberReference.Dimension);
                WriteTypedDomainItem(typedDomainItem);
                _writer.EndTag();
            }
            else
            {
                throw new ArgumentException($"Unable to find Typed Domain Member of Dimension '{typedDomainMemberReference.Dimension}' with ID '{typedDomainMemberReference.TypedReferenceObjectId}'");
            }
        }

        /// <summary>
        /// Recursively writes a typed dimension value. A leaf item writes its own value, and an
        /// item with children writes only its children. The element name must be alias:name with a
        /// declared alias, just as in GetXbrlElementDetail.
        /// </summary>
        private void WriteTypedDomainItem(ITypedDomainItem typedDomainItem)
        {
            var elementNameParts = typedDomainItem.ElementName.Split(':');
            var nsAlias = elementNameParts[0];
            var name = elementNameParts[1];

            var ns = _ratDocument.XmlNamespaces.FirstOrDefault(n => n.Alias == nsAlias);
            if (ns == null)
            {
                throw new ArgumentException("Cannot find namespace reference for namespace with alias '" + nsAlias + "'");
            }

            _writer.StartTag(nsAlias, name, ns.Uri);
            if (!typedDomainItem.Items.Any())
            {
                var dataType = _validationService.GetTagDataType(typedDomainItem.TypeDefinition);
                // A date-typed leaf is parsed with the invariant culture and reformatted as
                // yyyy-MM-dd. An unparsable string throws FormatException. Other types are written
                // as stored.
                _writer.WriteValue(dataType == DataType.Date ? FormatDateValueForExport(typedDomainItem.ElementValue) : typedDomainItem.ElementValue);
            }
            else
            {
                foreach (var childItem in typedDomainItem.Items)
                {
                    WriteTypedDomainItem(childItem);
                }
            }
            _writer.EndTag();
        }

        private void WriteInlineXbrlExplicitDomainMember(ExplicitDomainMemberReference explicitDomainMemberReference)
        {
            _writer.StartTag("xbrldi", "explicitMember", "http://xbrl.org/2006/xbrldi");
            _writer.AddAttribute("dimension", explicitDomainMemberReference.Dimension);
            _writer.WriteValue(explicitDomainMemberReference.Member);
            _writer.EndTag();
        }

        /// <summary>
        /// Writes one fact element. Settings are null for facts inside tuples and supply the
        /// decimal truncation limit otherwise.
        /// </summary>
        private void WriteXbrlTag(IXbrlTag tag, XmlFormatSettings settings = null)
        {
            XbrlElementDetail xbrlElementDetail = GetXbrlElementDetail(tag.ElementName);
            _writer.StartTag(xbrlElementDetail.Alias, xbrlElementDetail.Element, xbrlElementDetail.Uri);

            // An id is added only for facts that have a footnote, so the footnote locators can
            // point at them.
            WriteTagIdIfUseInFootnotesRelationship(tag);
            _writer.AddAttribute("contextRef", tag.ContextRef);

            WriteCustomAttributes(tag);

            switch (tag.DataType)
            {
                case DataType.Date:
                    _writer.WriteValue(tag.Data.FormattedXbrlValue);
                    break;

                case DataType.Numeric:
                    _writer.AddAttribute("unitRef", tag.UnitRef);
                    // decimals is computed as -(DestinationScale - SignificantDecimals). For
                    // example, scale 3 with 0 significant decimals gives -3, and scale 0 with 2
                    // gives 2. DestinationScale.Value throws if the scale is null.
                    _writer.AddAttribute("decimals", (-1L * (tag.Data.DestinationScale.Value - tag.Data.DisplayFormat.SignificantDecimals)).ToString());

                    // The numeric value comes from the validation service as text, then is
                    // truncated to the configured maximum number of decimals.
                    var value = NumericDecimalsConversionHelper.TruncateDecimals(GetNumericXbrlValue(tag), settings?.MaxNoOfDecimalsForFixedFormatDataObjects ?? -1);

                    _writer.WriteValue(value);
                    break;

                case DataType.Boolean:
                    _writer.WriteValue(tag.Data.Value);
                    break;

                case DataType.Text:
                    // Overridden text is written raw, so its markup is not escaped, and a blank
                    // value leaves the element empty. Non-overridden text is escaped and stripped
                    // of characters illegal in XML, which the writer's CheckCharacters setting
                    // would otherwise reject.
                    if (tag.IsOverridden)
                    {
                        if (!string.IsNullOrWhiteSpace(tag.Data.Value))
                        {
                            _writer.WriteRawValue(GetDataObjectValue(tag.Data));
                        }
                    }
                    else
                    {
                        _writer.WriteValue(_textFilteringService.RemoveInvalidForXmlCharacters(GetDataObjectValue(tag.Data)));
                    }
                    break;

                // Every other data type writes the value trimmed by GetDataObjectValue, without
                // any character filtering.
                default:
                    _writer.WriteValue(GetDataObjectValue(tag.Data));
                    break;
            }

            _writer.EndTag();
        }

        private string GetNumericXbrlValue(IXbrlTag tag)
        {
            // Into applies ConvertNumericToString to the value returned by the validation service.
            return _validationService.GetXbrlActualValue(tag.Data, tag.TaxonomyId, tag.UseReversedSignageConvention, true, false).Into(ConvertNumericToString);
        }

        /// <summary>
        /// XmlConvert produces culture-independent XML lexical forms. Decimals have trailing zeros
        /// trimmed first. Any non-numeric value becomes an empty string.
        /// </summary>
        private static string ConvertNumericToString(IComparable value)
        {
            switch (value)
            {
                case decimal d:
                    return XmlConvert.ToString(d.TruncateRedundantZeros());
                case double d:
                    return XmlConvert.ToString(d);
                case float f:
                    return XmlConvert.ToString(f);
                case short s:
                    return XmlConvert.ToString(s);
                case ushort s:
                    return XmlConvert.ToString(s);
                case int s:
                    return XmlConvert.ToString(s);
                case uint s:
                    return XmlConvert.ToString(s);
                case long l:
                    return XmlConvert.ToString(l);
                case ulong l:
                    return XmlConvert.ToString(l);
                case byte b:
                    return XmlConvert.ToString(b);
                case sbyte s:
                    return XmlConvert.ToString(s);
                default:
                    return string.Empty;
            }
        }

        private void WriteTagIdIfUseInFootnotesRelationship(IXbrlFact tag)
        {
            // Facts without a footnote get no id attribute, so they cannot be targeted by a
            // footnote locator.
            if (tag.FootnoteId == null)
            {
                return;
            }

            _writer.AddAttribute("id", tag.Id.ToNcName());
        }

        /// <summary>
        /// Each key is split on ':'. For a:b the prefix is a and the name is b. For a:b:c the
        /// prefix is a and the name is c. A key with no colon gets a null prefix.
        /// </summary>
        private void WriteCustomAttributes(IXbrlTag tag)
        {
            foreach (var customAttribute in tag.CustomAttributes)
            {
                var tokens = customAttribute.Key.Split(XmlAttributeNamespaceDelimeters);
                var ns = tokens.Length > 1 ? tokens.First() : null;
                var attributeName = tokens.Last();

                _writer.AddAttribute(ns, attributeName, null, customAttribute.Value);
            }
        }

        private string FormatDateValueForExport(string dateString)
        {
            // Parsing uses the invariant culture, so the stored string is read the same way on
            // every machine.
            return FormatDateValueForExport(DateTime.Parse(dateString, CultureInfo.InvariantCulture));
        }

        private string FormatDateValueForExport(DateTime dateValue)
        {
            // Keys are full DateTime values, so two times on the same day get separate entries
            // even though their formatted text is the same.
            if (_xbrlFormattedDateTimeCache.TryGetValue(dateValue, out var xbrlFormattedDateTime))
            {
                return xbrlFormattedDateTime;
            }

            // The format keeps only the date part and drops any time of day.
            var formattedDateString = XmlConvert.ToString(dateValue, "yyyy-MM-dd");
            _xbrlFormattedDateTimeCache.Add(dateValue, formattedDateString);

            return formattedDateString;
        }

        private string GetDataObjectValue(IGenericDataObject dataObject)
        {
            return dataObject.GetTrimmedValueIfFixedFormat(_ratDocument.IsDPMDocument);
        }

        private IEnumerable<TaxonomyData.XbrlMeasure> GetXbrlMeasuresWithUniqueNamespaces()
        {
            // Grouping by prefix keeps the first measure seen for each prefix, giving one
            // namespace declaration per prefix.
            return GetMeasuresWithNamespaces(GetMeasures())
                .GroupBy(m => m.NamespacePrefix)
                .Select(g => g.First());
        }

        private static IEnumerable<TaxonomyData.XbrlMeasure> GetMeasuresWithNamespaces(IEnumerable<TaxonomyData.XbrlMeasure> allMeasures)
        {
            // Measures with a blank prefix or URI are dropped. Those in the XBRL instance
            // namespace are also dropped, because that namespace is already declared on the root
            // as xbrli.
            return allMeasures.Where(m => !string.IsNullOrWhiteSpace(m.NamespacePrefix)
                                          && !string.IsNullOrWhiteSpace(m.NamespaceUri)
                                          && m.NamespaceUri != "http://www.xbrl.org/2003/instance");
        }

        private IEnumerable<TaxonomyData.XbrlMeasure> GetMeasures()
        {
            // Takes both numerators and denominators and drops the null denominators of non-divide
            // units. This includes units that no fact references, even though those units are
            // never written.
            return _ratDocument.Units.Select(u => u.Numerator)
                .Concat(_ratDocument.Units.Select(u => u.Denominator))
                .Where(m => m != null);
        }
    }
}
