/*
 * Shared XML base for segments and folders. Zero or default values are left out of the output. The
 * nullable suppression rule id is carried through a non-nullable proxy attribute, and Guid.Empty
 * stands for "no rule".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Common;

namespace Services.Serialization.DocumentSegments
{
  /// <summary>
  /// XmlInclude lets XmlSerializer accept the derived types wherever this abstract type is
  /// declared.
  /// </summary>
  [XmlInclude(typeof(RaSegment))]
  [XmlInclude(typeof(RaSegmentFolder))]
  public abstract class RaSegmentItem : IVersionable, IIdentity<Guid>
  {
    [XmlAttribute]
    public Guid Id { get; set; }

    public DateTime? TimeStamp { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// XmlSerializer omits a value equal to DefaultValue, so Order 0 and false flags are not
    /// written.
    /// </summary>
    [DefaultValue(0)]
    [XmlAttribute]
    public int Order { get; set; }

    [XmlIgnore]
    public Guid? SuppressionRuleId { get; set; }

    /// <summary>
    /// Writing maps null to Guid.Empty, and Guid.Empty is not written at all. If the attribute is
    /// absent on read, the setter is never called and SuppressionRuleId stays null.
    /// </summary>
    [XmlAttribute("SuppressionRuleId")]
    public Guid SuppressionRuleSerializationId
    {
      get => SuppressionRuleId ?? Guid.Empty;
      set => SuppressionRuleId = value;
    }

    [DefaultValue(false)]
    [XmlAttribute]
    public bool IsHidden { get; set; }

    [DefaultValue(false)]
    [XmlAttribute]
    public bool ShouldBeIncludedInHiddenSection { get; set; }

    /// <summary>
    /// An empty Id is not written, so reading it back leaves Id as Guid.Empty.
    /// </summary>
    public bool ShouldSerializeId()
    {
      return Id != Guid.Empty;
    }

    public bool ShouldSerializeSuppressionRuleSerializationId()
    {
      return SuppressionRuleSerializationId != Guid.Empty;
    }

    public bool ShouldSerializeTimeStamp()
    {
      return TimeStamp.HasValue;
    }
  }
}
