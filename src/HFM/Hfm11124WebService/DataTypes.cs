// The data types of the HFM 11.1.2.4 web service that the adaptor reads (metadata, points of
// view, cell data), written from their callers under Data/Hfm11124 in the form of applicationSession,
// with plain fields that the XmlSerializer reads and writes.
namespace HFM.Hfm11124WebService
{
/// <summary>
/// The type sits in the service's XML namespace, while its child elements, marked Unqualified,
/// carry no namespace prefix. A null field writes no element, and an element absent on reading
/// leaves its field null.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class dimensionMember
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string id;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string label;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string description;
    /// <summary>
    /// An XmlElement attribute on an array writes each entry as a repeated sibling children element
    /// with no wrapping element. The tree therefore nests one level per children element. When
    /// reading, no such elements leave the field null.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("children", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimensionMember[] children;
}

/// <summary>
/// Holds the inherited id, label, description and children alongside its own two arrays, so an
/// account member can carry children of both kinds.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class accountDimensionMember : dimensionMember
{
    /// <summary>
    /// Typed as account members, so each child keeps its own accountChildren and
    /// topCustomDimensionMembers, and the nesting can go any number of levels deep.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("accountChildren", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public accountDimensionMember[] accountChildren;
    /// <summary>
    /// Each entry pairs a custom dimension name with a member name for this account.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("topCustomDimensionMembers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public topCustomDimensionMember[] topCustomDimensionMembers;
}

/// <summary>
/// Adds no fields; it reads and writes the same elements as dimensionMember under its own type
/// name.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class customDimensionMember : dimensionMember
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class topCustomDimensionMember
{
    /// <summary>
    /// The element name is taken from the field name as it stands, so renaming the field changes
    /// the XML it reads and writes.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string dimesionName;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string memberName;
}

/// <summary>
/// A named dimension with its short name and its top-level members; each member's children array
/// holds the rest of the tree.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class dimension
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string name;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string shortName;
    [System.Xml.Serialization.XmlElementAttribute("members", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimensionMember[] members;
}

/// <summary>
/// Holds two member arrays: the inherited members of type dimensionMember, and accountMembers of
/// type accountDimensionMember.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class accountDimension : dimension
{
    [System.Xml.Serialization.XmlElementAttribute("accountMembers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public accountDimensionMember[] accountMembers;
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class cellTextLabel
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string label;
}

/// <summary>
/// Pairs a label with the text stored under it.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class cellTextValue
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string label;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string text;
}

/// <summary>
/// One field per fixed dimension, with account typed as accountDimension so that its members can
/// carry account-only arrays. Custom dimensions and cell text labels come as repeated elements with
/// no wrapper.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class applicationMetadata
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public accountDimension account;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension entity;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension icp;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension period;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension scenario;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension value;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension view;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension year;
    [System.Xml.Serialization.XmlElementAttribute("customDimensions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public dimension[] customDimensions;
    /// <summary>
    /// The attribute string fixes the element name, so it must stay exactly as written for reading
    /// and writing to match.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("cellTextLables", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public cellTextLabel[] cellTextLables;
}

/// <summary>
/// Has the same two fields as topCustomDimensionMember, but under a separate type name.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class customDimensionMemberValue
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string dimesionName;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string memberName;
}

/// <summary>
/// Names one cell: a member name string for each fixed dimension, plus one name pair per custom
/// dimension. A null field writes no element.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class pov
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string account;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string entity;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string icp;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string period;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string scenario;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string value;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string view;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string year;
    [System.Xml.Serialization.XmlElementAttribute("customDimensionMemberValues", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public customDimensionMemberValue[] customDimensionMemberValues;
}

/// <summary>
/// The cell value is held as a string with no numeric conversion here, together with any cell text
/// entries as repeated cellText elements.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class povData
{
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string value;
    [System.Xml.Serialization.XmlElementAttribute("cellText", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public cellTextValue[] cellText;
}
}
