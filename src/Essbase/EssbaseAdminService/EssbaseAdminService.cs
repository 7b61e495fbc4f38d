namespace Essbase.EssbaseAdminService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
    public enum UriType {
        
        /// <remarks/>
        server,
        
        /// <remarks/>
        application,
        
        /// <remarks/>
        cube,
        
        /// <remarks/>
        outline,
        
        /// <remarks/>
        dimension,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://essbase.webservices.oracle", ConfigurationName="EssbaseAdminService.IAdminService")]
    public interface IAdminService {
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message startRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        startResponse start(startRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<startResponse> startAsync(startRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message stopRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        stopResponse stop(stopRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<stopResponse> stopAsync(stopRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message pingRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        pingResponse ping(pingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<pingResponse> pingAsync(pingRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message performRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        performResponse perform(performRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<performResponse> performAsync(performRequest request);
    }
}
