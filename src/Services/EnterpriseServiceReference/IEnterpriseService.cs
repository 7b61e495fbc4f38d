namespace Services.EnterpriseServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://galveria.com/services/", ConfigurationName="EnterpriseServiceReference.IEnterpriseService")]
    public interface IEnterpriseService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisations", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationsDataReaderFaultFaul" +
            "t", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationsConnectionFaul" +
            "tFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.Organisation> GetOrganisations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisations", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Organisation>> GetOrganisationsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingTypes", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingTypesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingTypesDataReaderF" +
            "aultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingTypesConnectionFa" +
            "ultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> GetReportingTypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingTypes", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingTypesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingType>> GetReportingTypesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingThisRe" +
            "portingType", ReplyAction="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingThisRe" +
            "portingTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingT" +
            "hisReportingTypeConnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingT" +
            "hisReportingTypeDataReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        int GetNumberOfOrganisationsUsingThisReportingType(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingThisRe" +
            "portingType", ReplyAction="http://galveria.com/services/IEnterpriseService/GetNumberOfOrganisationsUsingThisRe" +
            "portingTypeResponse")]
        System.Threading.Tasks.Task<int> GetNumberOfOrganisationsUsingThisReportingTypeAsync(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeletedRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeletedConnect" +
            "ionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeletedDataUpdat" +
            "eFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> MarkReportingTypeDeleted(System.Guid reportingTypeId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingTypeDeletedRespons" +
            "e")]
        System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingTypeDeletedAsync(System.Guid reportingTypeId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeletedResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeletedData" +
            "UpdateFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeletedConne" +
            "ctionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> MarkReportingEntityDeleted(System.Guid entityId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingEntityDeletedResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingEntityDeletedAsync(System.Guid entityId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeletedResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeletedDataUpdate" +
            "FaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeletedConnecti" +
            "onFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> MarkOrganisationDeleted(System.Guid orgId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkOrganisationDeletedResponse" +
            "")]
        System.Threading.Tasks.Task<System.Nullable<bool>> MarkOrganisationDeletedAsync(System.Guid orgId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnUser", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTyp" +
            "esBasedOnUserConnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTyp" +
            "esBasedOnUserDataReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypesBasedOnUser(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnUser", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnUserResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType>> GetOrganisationToReportingTypesBasedOnUserAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnOrganisationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTyp" +
            "esBasedOnOrganisationDataReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTyp" +
            "esBasedOnOrganisationConnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypesBasedOnOrganisation(System.Guid orgid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationToReportingTypesBas" +
            "edOnOrganisationResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType>> GetOrganisationToReportingTypesBasedOnOrganisationAsync(System.Guid orgid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurity", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurityResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurityConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurityData" +
            "ReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingTypeSecurity> GetReportingTypeSecurity();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurity", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingTypeSecurityResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingTypeSecurity>> GetReportingTypeSecurityAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurity", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurityRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurityData" +
            "ReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurityConne" +
            "ctionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.OrganisationSecurity> GetOrganisationSecurity(System.Guid orgId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurity", ReplyAction="http://galveria.com/services/IEnterpriseService/GetOrganisationSecurityRespon" +
            "se")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationSecurity>> GetOrganisationSecurityAsync(System.Guid orgId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetFrequencies", ReplyAction="http://galveria.com/services/IEnterpriseService/GetFrequenciesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetFrequenciesConnectionFau" +
            "ltFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetFrequenciesDataReaderFa" +
            "ultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.Frequency> GetFrequencies();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetFrequencies", ReplyAction="http://galveria.com/services/IEnterpriseService/GetFrequenciesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Frequency>> GetFrequenciesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetWorkflows", ReplyAction="http://galveria.com/services/IEnterpriseService/GetWorkflowsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetWorkflowsConnectionFaul" +
            "tFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetWorkflowsDataReaderFa" +
            "ultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.Workflow> GetWorkflows();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetWorkflows", ReplyAction="http://galveria.com/services/IEnterpriseService/GetWorkflowsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Workflow>> GetWorkflowsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetMilestoneSettings", ReplyAction="http://galveria.com/services/IEnterpriseService/GetMilestoneSettingsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetMilestoneSettingsDat" +
            "aReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetMilestoneSettingsConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.MilestoneSetting> GetMilestoneSettings();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetMilestoneSettings", ReplyAction="http://galveria.com/services/IEnterpriseService/GetMilestoneSettingsResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.MilestoneSetting>> GetMilestoneSettingsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/AddOrganisationResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/AddOrganisationConnectionF" +
            "aultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataInsertionFault), Action="http://galveria.com/services/IEnterpriseService/AddOrganisationDataIn" +
            "sertionFaultFault", Name="DataInsertionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<System.Guid> AddOrganisation(Enterprise.ServiceData.Organisation org, System.Collections.Generic.List<string> userOrGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/AddOrganisationResponse" +
            "")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddOrganisationAsync(Enterprise.ServiceData.Organisation org, System.Collections.Generic.List<string> userOrGroupNames);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddTemplate", ReplyAction="http://galveria.com/services/IEnterpriseService/AddTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataInsertionFault), Action="http://galveria.com/services/IEnterpriseService/AddTemplateDataInsertionFa" +
            "ultFault", Name="DataInsertionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/AddTemplateConnectionF" +
            "aultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<System.Guid> AddTemplate(string templateName, string xmldocument, System.Guid reportingTypeID, string user, string comments);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddTemplate", ReplyAction="http://galveria.com/services/IEnterpriseService/AddTemplateResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddTemplateAsync(string templateName, string xmldocument, System.Guid reportingTypeID, string user, string comments);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddReportingType", ReplyAction="http://galveria.com/services/IEnterpriseService/AddReportingTypeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/AddReportingTypeConnecti" +
            "onFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataInsertionFault), Action="http://galveria.com/services/IEnterpriseService/AddReportingTypeDataInse" +
            "rtionFaultFault", Name="DataInsertionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<System.Guid> AddReportingType(Enterprise.ServiceData.ReportingType reportingType, System.Collections.Generic.List<string> userOrGroupNames, Enterprise.ServiceData.MilestoneSetting setting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddReportingType", ReplyAction="http://galveria.com/services/IEnterpriseService/AddReportingTypeResponse")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddReportingTypeAsync(Enterprise.ServiceData.ReportingType reportingType, System.Collections.Generic.List<string> userOrGroupNames, Enterprise.ServiceData.MilestoneSetting setting);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddReportingEntity", ReplyAction="http://galveria.com/services/IEnterpriseService/AddReportingEntityResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataInsertionFault), Action="http://galveria.com/services/IEnterpriseService/AddReportingEntityDataInse" +
            "rtionFaultFault", Name="DataInsertionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/AddReportingEntityConnecti" +
            "onFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<System.Guid> AddReportingEntity(Enterprise.ServiceData.ReportingEntity entity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/AddReportingEntity", ReplyAction="http://galveria.com/services/IEnterpriseService/AddReportingEntityResponse" +
            "")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddReportingEntityAsync(Enterprise.ServiceData.ReportingEntity entity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateReportingType", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateReportingTypeRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/UpdateReportingTypeConne" +
            "ctionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/UpdateReportingTypeDataUpda" +
            "teFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> UpdateReportingType(Enterprise.ServiceData.ReportingType reportingType, Enterprise.ServiceData.ReportingTypeSecurity reportingTypeSecurity, Enterprise.ServiceData.MilestoneSetting reportingTypeMilestoneSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateReportingType", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateReportingTypeRespons" +
            "e")]
        System.Threading.Tasks.Task<System.Nullable<bool>> UpdateReportingTypeAsync(Enterprise.ServiceData.ReportingType reportingType, Enterprise.ServiceData.ReportingTypeSecurity reportingTypeSecurity, Enterprise.ServiceData.MilestoneSetting reportingTypeMilestoneSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateOrganisationResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/UpdateOrganisationDataUp" +
            "dateFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/UpdateOrganisationConne" +
            "ctionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> UpdateOrganisation(Enterprise.ServiceData.Organisation organisation, Enterprise.ServiceData.OrganisationSecurity security, System.Collections.Generic.List<System.Guid> associatedReportingTypeIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateOrganisation", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateOrganisationResponse" +
            "")]
        System.Threading.Tasks.Task<System.Nullable<bool>> UpdateOrganisationAsync(Enterprise.ServiceData.Organisation organisation, Enterprise.ServiceData.OrganisationSecurity security, System.Collections.Generic.List<System.Guid> associatedReportingTypeIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateReportingEntity", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateReportingEntityResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/UpdateReportingEntityConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/UpdateReportingEntityData" +
            "UpdateFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> UpdateReportingEntity(Enterprise.ServiceData.ReportingEntity entityToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/UpdateReportingEntity", ReplyAction="http://galveria.com/services/IEnterpriseService/UpdateReportingEntityResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Nullable<bool>> UpdateReportingEntityAsync(Enterprise.ServiceData.ReportingEntity entityToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/ClosePeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/ClosePeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/ClosePeriodConnectionFau" +
            "ltFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/ClosePeriodDataUpdateFa" +
            "ultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> ClosePeriod(System.Guid reportingPeriodID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/ClosePeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/ClosePeriodResponse")]
        System.Threading.Tasks.Task<System.Nullable<bool>> ClosePeriodAsync(System.Guid reportingPeriodID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/ReOpenPeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/ReOpenPeriodResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/ReOpenPeriodConnectionF" +
            "aultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/ReOpenPeriodDataUpdate" +
            "FaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> ReOpenPeriod(System.Guid reportingPeriodID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/ReOpenPeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/ReOpenPeriodResponse")]
        System.Threading.Tasks.Task<System.Nullable<bool>> ReOpenPeriodAsync(System.Guid reportingPeriodID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetPeriods", ReplyAction="http://galveria.com/services/IEnterpriseService/GetPeriodsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetPeriodsConnectionFaultF" +
            "ault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetPeriodsDataReaderFault" +
            "Fault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.Period> GetPeriods(string frequencyTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetPeriods", ReplyAction="http://galveria.com/services/IEnterpriseService/GetPeriodsResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Period>> GetPeriodsAsync(string frequencyTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfoResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfo" +
            "ConnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfo" +
            "DataReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity> GetReportingEntityInfo(string code, string name, System.Guid reportingTypeId, System.Guid organisationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingEntityInfoResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity>> GetReportingEntityInfoAsync(string code, string name, System.Guid reportingTypeId, System.Guid organisationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetDataSourceInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetDataSourceInfoRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetDataSourceInfoDataRead" +
            "erFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetDataSourceInfoConnect" +
            "ionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.DataSourceInfo> GetDataSourceInfo(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetDataSourceInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetDataSourceInfoRespons" +
            "e")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DataSourceInfo>> GetDataSourceInfoAsync(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetDocumentInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetDocumentInfoResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetDocumentInfoDataReader" +
            "FaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetDocumentInfoConnectio" +
            "nFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo> GetDocumentInfo(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetDocumentInfo", ReplyAction="http://galveria.com/services/IEnterpriseService/GetDocumentInfoResponse" +
            "")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo>> GetDocumentInfoAsync(System.Guid reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/OpenReportingPeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/OpenReportingPeriodRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/OpenReportingPeriodConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataInsertionFault), Action="http://galveria.com/services/IEnterpriseService/OpenReportingPeriodData" +
            "InsertionFaultFault", Name="DataInsertionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<System.Guid> OpenReportingPeriod(string organisationId, string reportingTypeId, string reportingPeriodName, string periodName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/OpenReportingPeriod", ReplyAction="http://galveria.com/services/IEnterpriseService/OpenReportingPeriodRespon" +
            "se")]
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> OpenReportingPeriodAsync(string organisationId, string reportingTypeId, string reportingPeriodName, string periodName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDeletedR" +
            "esponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataUpdateFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDelet" +
            "edDataUpdateFaultFault", Name="DataUpdateFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDelet" +
            "edConnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Nullable<bool> MarkReportingPeriodDeleted(string reportingPeriodId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDeleted", ReplyAction="http://galveria.com/services/IEnterpriseService/MarkReportingPeriodDeletedR" +
            "esponse")]
        System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingPeriodDeletedAsync(string reportingPeriodId, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetHierarchy", ReplyAction="http://galveria.com/services/IEnterpriseService/GetHierarchyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetHierarchyConnectionF" +
            "aultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetHierarchyDataReaderFault" +
            "Fault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.Organisation> GetHierarchy(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetHierarchy", ReplyAction="http://galveria.com/services/IEnterpriseService/GetHierarchyResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Organisation>> GetHierarchyAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchy", ReplyAction="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchyRespon" +
            "se")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchyConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchyData" +
            "ReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> GetLibraryHierarchy(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchy", ReplyAction="http://galveria.com/services/IEnterpriseService/GetLibraryHierarchyRespon" +
            "se")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingType>> GetLibraryHierarchyAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetTemplates", ReplyAction="http://galveria.com/services/IEnterpriseService/GetTemplatesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetTemplatesConnectionFault" +
            "Fault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetTemplatesDataReaderFaultF" +
            "ault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo> GetTemplates(System.Guid reportingTypeID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetTemplates", ReplyAction="http://galveria.com/services/IEnterpriseService/GetTemplatesResponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo>> GetTemplatesAsync(System.Guid reportingTypeID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingPeriods", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingPeriodsResp" +
            "onse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingPeriodsConn" +
            "ectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingPeriodsData" +
            "ReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingPeriod> GetReportingPeriods(string orgId, string reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingPeriods", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingPeriodsResp" +
            "onse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingPeriod>> GetReportingPeriodsAsync(string orgId, string reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingEntities", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingEntitiesRe" +
            "sponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.DataReaderFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingEntitiesDa" +
            "taReaderFaultFault", Name="DataReaderFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(Enterprise.ServiceData.FaultTypes.ConnectionFault), Action="http://galveria.com/services/IEnterpriseService/GetReportingEntitiesCo" +
            "nnectionFaultFault", Name="ConnectionFault", Namespace="http://schemas.datacontract.org/2004/07/Enterprise.ServiceData.FaultTypes")]
        System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity> GetReportingEntities(string orgId, string reportingTypeId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://galveria.com/services/IEnterpriseService/GetReportingEntities", ReplyAction="http://galveria.com/services/IEnterpriseService/GetReportingEntitiesRe" +
            "sponse")]
        System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity>> GetReportingEntitiesAsync(string orgId, string reportingTypeId);
    }
}
