using System.Xml.Serialization;

namespace Essbase.EssbaseDatasourceService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum ApplicationAccess {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        DBDESIGN,
        
        /// <remarks/>
        CALC,
        
        /// <remarks/>
        WRITE,
        
        /// <remarks/>
        READ,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum ApplicationStorageType {
        
        /// <remarks/>
        DEFAULT,
        
        /// <remarks/>
        MULTIDIMENSIONAL,
        
        /// <remarks/>
        DB2_RELATIONAL,
        
        /// <remarks/>
        ORACLE_RELATIONAL,
        
        /// <remarks/>
        ASO,
        
        /// <remarks/>
        UNDEFINED,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum ApplicationType {
        
        /// <remarks/>
        NON_UNICODE,
        
        /// <remarks/>
        UNICODE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum CubeAccess {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        FILTER,
        
        /// <remarks/>
        READ,
        
        /// <remarks/>
        WRITE,
        
        /// <remarks/>
        CALC,
        
        /// <remarks/>
        DESIGN,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum CubeDataLoadStatus {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        LOADONCALC,
        
        /// <remarks/>
        CLEAN,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum CubeType {
        
        /// <remarks/>
        NORMAL,
        
        /// <remarks/>
        ASO,
        
        /// <remarks/>
        CURRENCY,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public enum DataCompressionType {
        
        /// <remarks/>
        BITMAP,
        
        /// <remarks/>
        RLE,
        
        /// <remarks/>
        NONE,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://essbase.webservices.oracle", ConfigurationName="EssbaseDatasourceService.IDatasourceService")]
    public interface IDatasourceService {

        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message getRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getResponse1 get(getRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<getResponse1> getAsync(getRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message listRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        listResponse list(listRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<listResponse> listAsync(listRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message deleteRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        deleteResponse1 delete(deleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<deleteResponse1> deleteAsync(deleteRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message renameRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        renameResponse1 rename(renameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<renameResponse1> renameAsync(renameRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message createRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        createResponse1 create(createRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<createResponse1> createAsync(createRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message updateRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateResponse1 update(updateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<updateResponse1> updateAsync(updateRequest request);
        
        // CODEGEN: Generating message contract since the wrapper namespace (http://essbase.webservices.oracle) of message getTypesRequest does not match the default value (http://essbase.webservices.oracle)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        [System.ServiceModel.FaultContractAttribute(typeof(Essbase.EssbaseQueryService.EssWSException), Action="", Name="EssWSException")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getTypesResponse getTypes(getTypesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="")]
        System.Threading.Tasks.Task<getTypesResponse> getTypesAsync(getTypesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="")]
		[System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.dummyToGenerateTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getTypes))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.updateResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.update))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.createResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.create))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.renameResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.rename))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.deleteResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.delete))]
        [System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.list))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.getResponse))]
		[System.ServiceModel.ServiceKnownType(typeof(Essbase.EssbaseDatasourceService.get))]
        void dummyToGenerateTypes(dummyToGenerateTypes1 request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="")]
        System.Threading.Tasks.Task dummyToGenerateTypesAsync(Essbase.EssbaseDatasourceService.dummyToGenerateTypes1 request);
    }
}
