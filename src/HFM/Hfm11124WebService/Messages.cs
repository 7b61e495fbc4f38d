// The request and response messages of the HFM 11.1.2.4 web service, as the client
// (HfmWebServiceClient) and its service contract (HfmWebService) name them; written from those
// callers in the form of getApplicationNamesResponse.
namespace HFM.Hfm11124WebService
{
/// <summary>
/// IsWrapped puts all body members inside one element named by WrapperName in WrapperNamespace.
/// Each request's wrapper carries the operation name and its response's wrapper the same name with
/// Response added, and these names must match what the service expects.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="isCustomDimensionMemberValid", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class isCustomDimensionMemberValidRequest
{
    /// <summary>
    /// Order fixes where each member goes inside the wrapper: session first (0), then dimensionName
    /// (1), then memberName (2). Renumbering them changes the XML the service receives.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationSession session;
    /// <summary>
    /// Form Unqualified has the XML serializer write this element with no namespace, while the
    /// wrapper takes the service namespace.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string dimensionName;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=2)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string memberName;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="isCustomDimensionMemberValidResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class isCustomDimensionMemberValidResponse
{
    /// <summary>
    /// The XmlElementAttribute name keeps the wire element "return"; the @ prefix only lets C# use
    /// that keyword as the field name.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool @return;
}

/// <summary>
/// Unlike the requests that send a session, this one sends userName, password and clusterName as
/// elements 0 to 2. These are the same first three elements that openApplicationRequest sends.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getApplicationNames", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getApplicationNamesRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string userName;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string password;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=2)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string clusterName;
}

/// <summary>
/// Only the session is sent; the metadata comes back as the single return element of the response.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getApplicationMetadata", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getApplicationMetadataRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationSession session;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="getApplicationMetadataResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getApplicationMetadataResponse
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationMetadata @return;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="getCellData", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getCellDataRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationSession session;
    /// <summary>
    /// XmlElementAttribute on an array writes one povs element per entry, repeated directly inside
    /// the wrapper, with no enclosing list element. An empty array writes none.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public pov[] povs;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="getCellDataResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getCellDataResponse
{
    /// <summary>
    /// The povData results come back the same way, as repeated return elements.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public povData[] @return;
}

/// <summary>
/// Sends the session to close. The matching response has no members, so its wrapper element is
/// empty.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="closeApplication", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class closeApplicationRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationSession session;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="closeApplicationResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class closeApplicationResponse
{
}

/// <summary>
/// With no members, the request body is just the empty wrapper element.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getClusterNames", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getClusterNamesRequest
{
}

[System.ServiceModel.MessageContractAttribute(WrapperName="getClusterNamesResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getClusterNamesResponse
{
    /// <summary>
    /// Each cluster name is one repeated return element, read back into the string array.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string[] @return;
}

/// <summary>
/// Sends the same three leading elements as getApplicationNamesRequest, plus applicationName as
/// element 3.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="openApplication", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class openApplicationRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string userName;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string password;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=2)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string clusterName;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=3)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string applicationName;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="openApplicationResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class openApplicationResponse
{
    /// <summary>
    /// Returns an applicationSession, the type that the session members of the other requests take.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public applicationSession @return;
}
}
