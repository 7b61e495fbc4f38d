/*
 * Describes how one segment is written to XML. XmlSerializer calls each public ShouldSerializeX
 * method to decide whether to write property X. Section-only properties, such as the links to the
 * previous header and footer and the page number settings, are therefore written only when
 * SegmentType.IsSection() is true.
 */
using System.Xml.Serialization;
using Data.DocumentSegments;

namespace Services.Serialization.DocumentSegments
{
  public sealed class RaSegment : RaSegmentItem
  {
    /// <summary>
    /// Starts at 1. Because it is written only alongside a non-blank entry, a segment read back
    /// without an entry keeps this default.
    /// </summary>
    [XmlAttribute]
    public int TableOfContentsEntryLevel { get; set; } = 1;

    [XmlAttribute]
    public string TableOfContentsEntry { get; set; }

    [XmlAttribute]
    public SegmentType SegmentType { get; set; }

    [XmlAttribute]
    public bool LinkToPreviousSectionHeader { get; set; }

    [XmlAttribute]
    public bool LinkToPreviousSectionFooter { get; set; }

    [XmlAttribute]
    public bool ShouldAllowSegmentContentToBeEditedInReports { get; set; }

    [XmlAttribute]
    public bool ShouldCascadeSegmentChangesFromTemplateToReports { get; set; }

    public PageNumberSettings PageNumberSettings { get; set; } = new PageNumberSettings();

    /// <summary>
    /// The level is written only when the entry text has a non-whitespace character, so null, ""
    /// and "  " all omit it.
    /// </summary>
    public bool ShouldSerializeTableOfContentsEntryLevel()
    {
      return !string.IsNullOrWhiteSpace(TableOfContentsEntry);
    }

    public bool ShouldSerializeLinkToPreviousSectionHeader()
    {
      return SegmentType.IsSection();
    }

    public bool ShouldSerializeLinkToPreviousSectionFooter()
    {
      return SegmentType.IsSection();
    }

    /// <summary>
    /// For non-section segments the settings object is still created but left out of the XML.
    /// </summary>
    public bool ShouldSerializePageNumberSettings()
    {
      return SegmentType.IsSection();
    }
  }
}
