using System.ServiceModel;
using System.Xml.Serialization;

namespace HFM.Hfm11124WebService
{
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName="getApplicationNamesResponse", WrapperNamespace="http://hfmwebservice.ra.galvetra/", IsWrapped=true)]
public class getApplicationNamesResponse
{
    
    [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://hfmwebservice.ra.galvetra/", Order=0)]
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string[] @return;
    
    public getApplicationNamesResponse()
    {
    }
    
    public getApplicationNamesResponse(string[] @return)
    {
        this.@return = @return;
    }
}
}
