// The data types of the Essbase datasource service that its client (DatasourceServiceClient), its
// service contract (IDatasourceService) and the web proxies (Data/Web) name; written from those
// callers, members they read or set only.
namespace Essbase.EssbaseDatasourceService
{
/// <summary>
/// XmlSerializer writes each member by its name, so these three identifiers are the text on the
/// wire and must keep their spelling.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public enum UriType
{
    server,
    application,
    cube,
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class Urid
{
    /// <summary>
    /// The serializer writes this as an attribute of its urid element instead of a child element.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public UriType type;
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name;
}

/// <summary>
/// Uri holds urid entries and a type, and XmlSerializer requires Order on every serialized member
/// of a class once any member has it.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class Uri
{
    /// <summary>
    /// With XmlElement on an array there is no wrapping element, so a Uri with two urid entries
    /// serializes as two sibling urid elements followed by one type element.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("urid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
    public Urid[] urid;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
    public UriType type;
}

/// <summary>
/// What the service lists, gets, creates and updates: a server, an application or a cube, each
/// named by its address.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EssbaseServer))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EssbaseApplication))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EssbaseCube))]
public class BaseObject
{
    /// <summary>
    /// This is the only data member, and the three subtypes add none, so on the wire they differ
    /// only by the xsi:type the serializer writes for them.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri uri;
}

/// <summary>
/// This empty subtype is listed by XmlInclude on BaseObject, so a BaseObject field holding one
/// serializes with an xsi:type naming it.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class EssbaseServer : BaseObject
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class EssbaseApplication : BaseObject
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
public class EssbaseCube : BaseObject
{
}

// The operations' wrapper elements, which the service contract names as known types.
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class get
{
}

/// <summary>
/// Like the other wrapper types here it has no members, and its C# name is why the datasource
/// messages use getResponse1 and similar suffixed names.
/// </summary>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class getResponse
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class list
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class delete
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class deleteResponse
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class rename
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class renameResponse
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class create
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class createResponse
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class update
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class updateResponse
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class getTypes
{
}

[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle")]
public class dummyToGenerateTypes
{
}
}
