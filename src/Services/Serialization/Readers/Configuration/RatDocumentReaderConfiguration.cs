/*
 * Maps each top-level XML element name of a document to the name of the reader to use for it,
 * depending on the document version. The constructor builds the whole table. ForElement creates an
 * element's list, and the chained RegisterReader calls append entries to it in order.
 * TryGetReaderName returns the first entry whose range includes the version, so the order of
 * registration sets precedence. A lookup returns null when the element is unknown or when no entry
 * covers the version.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers.Configuration
{
  internal sealed class RatDocumentReaderConfiguration : IRatDocumentReaderConfiguration
  {
    /// <summary>
    /// The default string comparer is used, so keys are ordinal and case-sensitive. "IsDPMDocument"
    /// has to match the element name exactly.
    /// </summary>
    private readonly IDictionary<string, IEnumerable<RatDocumentReaderInfo>> _readerInfos =
        new Dictionary<string, IEnumerable<RatDocumentReaderInfo>>();

    /// <summary>
    /// The table is filled once per instance and is not changed after construction.
    /// </summary>
    public RatDocumentReaderConfiguration()
    {
      ForElement("AuthorSettings")
          .RegisterReader("AuthorSettingsReader", RatDocumentVersionRange.AllVersions);

      ForElement("Bookmarks")
          .RegisterReader("BookmarksReader", RatDocumentVersionRange.AllVersions);

      ForElement("ComparativePeriodsCount")
          .RegisterReader("ComparativePeriodsCountReader", RatDocumentVersionRange.AllVersions);

      ForElement("Connections")
          .RegisterReader("ConnectionsReader", RatDocumentVersionRange.AllVersions);

      ForElement("CustomValidations")
          .RegisterReader("CustomValidationsReader", RatDocumentVersionRange.AllVersions);

      ForElement("DocumentData")
          .RegisterReader("DocumentDataReader", RatDocumentVersionRange.AllVersions);

      // A section read only from LegacyRa files. Later versions return no reader for it.
      ForElement("DocumentId")
          .RegisterReader("LegacyRaDocumentIdReader", RatDocumentVersion.LegacyRa);

      ForElement("DocumentSegments")
          .RegisterReader("DocumentSegmentsReader", RatDocumentVersionRange.AllVersions);

      ForElement("Entities")
          .RegisterReader("EntitiesReader", RatDocumentVersionRange.AllVersions);

      ForElement("Footnotes")
          .RegisterReader("FootnotesReader", RatDocumentVersionRange.AllVersions);

      ForElement("FormatCulture")
          .RegisterReader("FormatCultureReader", RatDocumentVersionRange.AllVersions);

      ForElement("Frequency")
          .RegisterReader("FrequencyReader", RatDocumentVersionRange.AllVersions);

      // Order matters: the LegacyRa to Ra reader is listed first so it takes precedence over the
      // all-versions reader for those files. Swapping them would hide it.
      ForElement("InlineTagAnchors")
          .RegisterReader(
              "InlineTagAnchorsReaderBase",
              new RatDocumentVersionRange(RatDocumentVersion.LegacyRa, RatDocumentVersion.Ra))
          .RegisterReader("InlineTagAnchorsReader", RatDocumentVersionRange.AllVersions);

      // The two entries cover separate ranges. Versions covered by neither range get no reader for
      // this element.
      ForElement("IsDPMDocument")
          .RegisterReader(
              "IsDpmDocumentReader",
              new RatDocumentVersionRange(RatDocumentVersion.LegacyRa, RatDocumentVersion.Ra))
          .RegisterReader("IsDpmDocumentFlagReader", RatDocumentVersion.V1);

      ForElement("IsRefreshLinksSuccessful")
          .RegisterReader("IsRefreshLinksSuccessfulReader", RatDocumentVersionRange.AllVersions);

      ForElement("IsLocked")
          .RegisterReader("IsLockedReader", RatDocumentVersionRange.AllVersions);

      ForElement("IsTrackChangesOn")
          .RegisterReader("IsTrackChangesOnReader", RatDocumentVersionRange.AllVersions);

      ForElement("MappingTables")
          .RegisterReader("MappingTablesReader", RatDocumentVersionRange.AllVersions);

      ForElement("Periods")
          .RegisterReader("PeriodsReader", RatDocumentVersionRange.AllVersions);

      ForElement("PeriodsMode")
          .RegisterReader("PeriodsModeReader", RatDocumentVersionRange.AllVersions);

      ForElement("ReferencedTaxonomies")
          .RegisterReader("ReferencedTaxonomiesReader", RatDocumentVersionRange.AllVersions);

      ForElement("ReportDate")
          .RegisterReader("ReportDateReader", RatDocumentVersionRange.AllVersions);

      ForElement("TableRulesExclusionList")
          .RegisterReader("TableRulesExclusionListReader", RatDocumentVersionRange.AllVersions);

      ForElement("TableSettings")
          .RegisterReader("TableSettingsReader", RatDocumentVersionRange.AllVersions);

      ForElement("TaggingMode")
          .RegisterReader("TaggingModeReader", RatDocumentVersionRange.AllVersions);

      ForElement("Tags")
          .RegisterReader("TagsReader", RatDocumentVersionRange.AllVersions);

      // LegacyRa files use the legacy reader; every later version falls through to TemplateIdReader.
      ForElement("TemplateId")
          .RegisterReader("LegacyRaTemplateIdReader", RatDocumentVersion.LegacyRa)
          .RegisterReader("TemplateIdReader", RatDocumentVersionRange.AllVersions);

      // Only one entry is registered here, so versions outside LegacyRa return null for
      // TemplatePath.
      ForElement("TemplatePath")
          .RegisterReader("LegacyRaTemplatePathReader", RatDocumentVersion.LegacyRa);

      ForElement("TemplateReferenceId")
          .RegisterReader("TemplateReferenceIdReader", RatDocumentVersionRange.AllVersions);

      // Same pattern as InlineTagAnchors: the legacy reader covers LegacyRa to Ra and must stay ahead of
      // the catch-all entry.
      ForElement("TemplateReferencePath")
          .RegisterReader(
              "LegacyTemplateReferencePathReader",
              new RatDocumentVersionRange(RatDocumentVersion.LegacyRa, RatDocumentVersion.Ra))
          .RegisterReader("TemplateReferencePathReader", RatDocumentVersionRange.AllVersions);

      ForElement("Title")
          .RegisterReader("TitleReader", RatDocumentVersionRange.AllVersions);

      ForElement("Tuples")
          .RegisterReader("TuplesReader", RatDocumentVersionRange.AllVersions);

      ForElement("TypedDomainMembers")
          .RegisterReader("TypedDomainMembersReader", RatDocumentVersionRange.AllVersions);

      ForElement("Type")
          .RegisterReader("TypeReader", RatDocumentVersionRange.AllVersions);

      ForElement("Units")
          .RegisterReader("UnitsReader", RatDocumentVersionRange.AllVersions);
    }

    /// <summary>
    /// Throws on a null or whitespace element name. An unknown element gives null rather than an
    /// exception.
    /// </summary>
    public string TryGetReaderName(string elementName, RatDocumentVersion documentVersion)
    {
      Ensure.That(elementName, nameof(elementName)).IsNotNullOrWhiteSpace();

      if (!_readerInfos.TryGetValue(elementName, out var readerInfos))
      {
        return null;
      }

      // Takes the first match, not the best one. For InlineTagAnchors, a version included in the
      // LegacyRa to Ra range returns InlineTagAnchorsReaderBase, even though AllVersions would
      // also include it.
      return readerInfos.FirstOrDefault(ri => ri.VersionRange.Includes(documentVersion))?.Reader;
    }

    /// <summary>
    /// Calling this twice for the same element replaces the earlier list, so earlier registrations
    /// for that element are lost.
    /// </summary>
    private RatDocumentReaderRegistrationContext ForElement(string elementName)
    {
      var readerInfos = new List<RatDocumentReaderInfo>();

      _readerInfos[elementName] = readerInfos;

      // The context wraps this same list, so readers registered through it go straight into the
      // dictionary entry.
      return new RatDocumentReaderRegistrationContext(readerInfos);
    }
  }
}
