// The Essbase query service's contract, messages and client, as the web connection
// (Data/Web/WebConnectionProxy) calls them: execute a query on a cube, query a cube's members.
// Written from those callers in the form of the admin and datasource services' clients.
namespace Essbase.EssbaseQueryService
{
/// <summary>
/// Namespace is the XML namespace of the operation wrapper elements on the wire, so it must equal
/// the service's for requests and replies to match these operations.
/// </summary>
[System.ServiceModel.ServiceContractAttribute(Namespace="http://essbase.webservices.oracle", ConfigurationName="EssbaseQueryService.IQueryService")]
public interface IQueryService
{
    /// <summary>
    /// Action and ReplyAction are empty strings, so no SOAP action names the operation; with
    /// XmlSerializer formatting and SupportFaults, a fault carrying EssWSException detail reaches
    /// the caller as FaultException&lt;EssWSException&gt;.
    /// </summary>
    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
    [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    executeResponse execute(executeRequest request);

    [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
    [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    queryMemberResponse queryMember(queryMemberRequest request);
}

/// <summary>
/// IsWrapped puts arg0 inside one execute element in the service namespace; the empty member
/// namespace with Unqualified form leaves arg0 itself without a namespace.
/// </summary>
[System.ServiceModel.MessageContractAttribute(WrapperName="execute", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class executeRequest
{
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Query arg0;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="executeResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class executeResponse
{
    /// <summary>
    /// The @ escapes the C# keyword, so the reply element read is named return.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Result @return;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="queryMember", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class queryMemberRequest
{
    /// <summary>
    /// Order places arg0 before arg1 inside the wrapper element.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Uri arg0;
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public queryMemberOptions arg1;
}

[System.ServiceModel.MessageContractAttribute(WrapperName="queryMemberResponse", WrapperNamespace="http://essbase.webservices.oracle", IsWrapped=true)]
public class queryMemberResponse
{
    /// <summary>
    /// XmlElement on an array reads each member as its own repeated return element, with no
    /// enclosing array element around them.
    /// </summary>
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public EssbaseMember[] @return;
}

/// <summary>
/// Each operation has two layers: explicit interface members pass message objects straight to the
/// channel, and public methods build the request from plain arguments and unwrap the reply's return
/// value.
/// </summary>
public class QueryServiceClient : System.ServiceModel.ClientBase<IQueryService>, IQueryService
{
    /// <summary>
    /// Binding and address come from the caller, so no configuration entry is read for this
    /// endpoint.
    /// </summary>
    public QueryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
    {
    }

    executeResponse IQueryService.execute(executeRequest request) => base.Channel.execute(request);

    public Result execute(Query arg0) =>
        ((IQueryService)this).execute(new executeRequest { arg0 = arg0 }).@return;

    queryMemberResponse IQueryService.queryMember(queryMemberRequest request) => base.Channel.queryMember(request);

    public EssbaseMember[] queryMember(Uri arg0, queryMemberOptions arg1) =>
        ((IQueryService)this).queryMember(new queryMemberRequest { arg0 = arg0, arg1 = arg1 }).@return;
}
}
