/*
 * XML shapes for segment folders. The Children list holds segments and nested folders, each
 * written under its own element name. The hierarchy root is a folder whose SegmentFolderType
 * attribute is never written.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Data.DocumentSegments;

namespace Services.Serialization.DocumentSegments
{
  public class RaSegmentHierarchyRoot : RaSegmentFolder
  {
    public override bool ShouldSerializeSegmentFolderType()
    {
      return false;
    }
  }

  public class RaSegmentFolder : RaSegmentItem
  {
    [XmlAttribute]
    public SegmentFolderType SegmentFolderType { get; set; }

    /// <summary>
    /// The element name decides which type is created on read, so a renamed item tag would not be
    /// read.
    /// </summary>
    [XmlArray("Children")]
    [XmlArrayItem("RaSegment", typeof(RaSegment))]
    [XmlArrayItem("RaSegmentFolder", typeof(RaSegmentFolder))]
    public List<RaSegmentItem> Children { get; set; }

    public virtual bool ShouldSerializeSegmentFolderType()
    {
      return true;
    }
  }
}
