// The request and response messages of the Essbase admin service, as its client
// (AdminServiceClient) and service contract (IAdminService) name them; written from those callers.
namespace Essbase.EssbaseAdminService
{
/// <summary>
/// Because the contract is wrapped, the body goes inside one start element in the service
/// namespace, and that element holds the body members.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="start", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class startRequest
{
    /// <summary>
    /// The empty Namespace and the Unqualified form write arg0 as a plain element with no namespace
    /// inside the wrapper, and Order 0 places it first.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
}

/// <summary>
/// This wrapped reply has no body members, so only the empty startResponse element comes back.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="startResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class startResponse
{
}

[System.ServiceModel.MessageContractAttribute(WrapperName="stop", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class stopRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="stopResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class stopResponse
{
}

[System.ServiceModel.MessageContractAttribute(WrapperName="ping", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class pingRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
}

/// <summary>
/// The reply wrapper's one member carries the result as a long.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="pingResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class pingResponse
{
    /// <summary>
    /// The @ prefix lets the C# keyword serve as the field name, and the XmlElement name writes it
    /// as a return element.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public long @return;
}

/// <summary>
/// This is the request wrapper for perform, and unlike start, stop and ping it sends a string
/// rather than a Uri.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="perform", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class performRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string arg0;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="performResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class performResponse
{
    /// <summary>
    /// An array under XmlElement serializes as repeated sibling return elements with no wrapping
    /// element around them.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public stringArray[] @return;
}
}
