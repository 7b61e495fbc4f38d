// The request and response messages of the Essbase datasource service, as its client
// (DatasourceServiceClient) and service contract (IDatasourceService) name them; written from those
// callers.
namespace Essbase.EssbaseDatasourceService
{
/// <summary>
/// The wrapped request for get carries one Uri as arg0, an unqualified element in no namespace
/// inside the get element.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="get", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class getRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
}

/// <summary>
/// The 1 suffix keeps the C# name clear of the getResponse type in DataTypes, in the same
/// namespace, while WrapperName still names the wire element getResponse.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class getResponse1
{
    /// <summary>
    /// The field is declared as BaseObject, so the reply may carry an EssbaseServer,
    /// EssbaseApplication or EssbaseCube, told apart by xsi:type through the XmlInclude list on
    /// BaseObject.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject @return;
}

/// <summary>
/// This wrapped list request has two body members, written in Order with arg0 first and then arg1.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="list", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class listRequest
{
    /// <summary>
    /// UriType serializes as the enum member's name, such as cube.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public UriType arg0;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg1;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="listResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class listResponse
{
    /// <summary>
    /// The array has no wrapping element, so each listed object is its own return element and an
    /// empty result has none.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject[] @return;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class deleteRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
}

/// <summary>
/// It takes the same 1 suffix as getResponse1, for the deleteResponse type in DataTypes, and with
/// no body the reply is only the empty element.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class deleteResponse1
{
}

/// <summary>
/// The two body members go in order, a Uri first and then a string.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="rename", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class renameRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string arg1;
}

/// <summary>
/// The 1 suffix avoids the renameResponse type in DataTypes, and there are no body members.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="renameResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class renameResponse1
{
}

/// <summary>
/// The create request's arg0 is typed BaseObject, so a subtype instance can be sent and is marked
/// with xsi:type.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class createRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject arg0;
}

/// <summary>
/// It is suffixed against createResponse in DataTypes, and its return is a BaseObject like the
/// request's argument.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class createResponse1
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject @return;
}

/// <summary>
/// The update request has the same shape as createRequest, one BaseObject in arg0.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="update", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class updateRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject arg0;
}

/// <summary>
/// It is suffixed against updateResponse in DataTypes and returns a BaseObject.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="updateResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class updateResponse1
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject @return;
}

/// <summary>
/// There are no body members, so the request is only the empty getTypes element.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getTypes", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class getTypesRequest
{
}

/// <summary>
/// No suffix is needed here, since DataTypes has a getTypes type but no getTypesResponse.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="getTypesResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class getTypesResponse
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public BaseObject[] @return;
}

/// <summary>
/// It is suffixed against dummyToGenerateTypes in DataTypes, and unlike the other messages it names
/// each BaseObject subtype as its own body member, in Order server, application, cube.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="dummyToGenerateTypes", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class dummyToGenerateTypes1
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public EssbaseServer arg0;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public EssbaseApplication arg1;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public EssbaseCube arg2;
}
}
