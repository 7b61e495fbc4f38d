namespace Services.EnterpriseServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class EnterpriseServiceClient : System.ServiceModel.ClientBase<IEnterpriseService>, IEnterpriseService {
        
        public EnterpriseServiceClient() {
        }
        
        public EnterpriseServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EnterpriseServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EnterpriseServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EnterpriseServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

		public System.Collections.Generic.List<Enterprise.ServiceData.Organisation> GetOrganisations() {
			return base.Channel.GetOrganisations();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Organisation>> GetOrganisationsAsync() {
			return base.Channel.GetOrganisationsAsync();
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> GetReportingTypes() {
			return base.Channel.GetReportingTypes();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingType>> GetReportingTypesAsync() {
			return base.Channel.GetReportingTypesAsync();
		}

		public int GetNumberOfOrganisationsUsingThisReportingType(System.Guid reportingTypeId) {
			return base.Channel.GetNumberOfOrganisationsUsingThisReportingType(reportingTypeId);
		}

		public System.Threading.Tasks.Task<int> GetNumberOfOrganisationsUsingThisReportingTypeAsync(System.Guid reportingTypeId) {
			return base.Channel.GetNumberOfOrganisationsUsingThisReportingTypeAsync(reportingTypeId);
		}

		public System.Nullable<bool> MarkReportingTypeDeleted(System.Guid reportingTypeId, bool isDeleted) {
			return base.Channel.MarkReportingTypeDeleted(reportingTypeId, isDeleted);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingTypeDeletedAsync(System.Guid reportingTypeId, bool isDeleted) {
			return base.Channel.MarkReportingTypeDeletedAsync(reportingTypeId, isDeleted);
		}

		public System.Nullable<bool> MarkReportingEntityDeleted(System.Guid entityId, bool isDeleted) {
			return base.Channel.MarkReportingEntityDeleted(entityId, isDeleted);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingEntityDeletedAsync(System.Guid entityId, bool isDeleted) {
			return base.Channel.MarkReportingEntityDeletedAsync(entityId, isDeleted);
		}

		public System.Nullable<bool> MarkOrganisationDeleted(System.Guid orgId, bool isDeleted) {
			return base.Channel.MarkOrganisationDeleted(orgId, isDeleted);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> MarkOrganisationDeletedAsync(System.Guid orgId, bool isDeleted) {
			return base.Channel.MarkOrganisationDeletedAsync(orgId, isDeleted);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypesBasedOnUser(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetOrganisationToReportingTypesBasedOnUser(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType>> GetOrganisationToReportingTypesBasedOnUserAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetOrganisationToReportingTypesBasedOnUserAsync(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType> GetOrganisationToReportingTypesBasedOnOrganisation(System.Guid orgid) {
			return base.Channel.GetOrganisationToReportingTypesBasedOnOrganisation(orgid);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationToReportingType>> GetOrganisationToReportingTypesBasedOnOrganisationAsync(System.Guid orgid) {
			return base.Channel.GetOrganisationToReportingTypesBasedOnOrganisationAsync(orgid);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingTypeSecurity> GetReportingTypeSecurity() {
			return base.Channel.GetReportingTypeSecurity();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingTypeSecurity>> GetReportingTypeSecurityAsync() {
			return base.Channel.GetReportingTypeSecurityAsync();
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.OrganisationSecurity> GetOrganisationSecurity(System.Guid orgId) {
			return base.Channel.GetOrganisationSecurity(orgId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.OrganisationSecurity>> GetOrganisationSecurityAsync(System.Guid orgId) {
			return base.Channel.GetOrganisationSecurityAsync(orgId);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.Frequency> GetFrequencies() {
			return base.Channel.GetFrequencies();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Frequency>> GetFrequenciesAsync() {
			return base.Channel.GetFrequenciesAsync();
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.Workflow> GetWorkflows() {
			return base.Channel.GetWorkflows();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Workflow>> GetWorkflowsAsync() {
			return base.Channel.GetWorkflowsAsync();
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.MilestoneSetting> GetMilestoneSettings() {
			return base.Channel.GetMilestoneSettings();
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.MilestoneSetting>> GetMilestoneSettingsAsync() {
			return base.Channel.GetMilestoneSettingsAsync();
		}

		public System.Nullable<System.Guid> AddOrganisation(Enterprise.ServiceData.Organisation org, System.Collections.Generic.List<string> userOrGroupNames) {
			return base.Channel.AddOrganisation(org, userOrGroupNames);
		}

		public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddOrganisationAsync(Enterprise.ServiceData.Organisation org, System.Collections.Generic.List<string> userOrGroupNames) {
			return base.Channel.AddOrganisationAsync(org, userOrGroupNames);
		}

		public System.Nullable<System.Guid> AddTemplate(string templateName, string xmldocument, System.Guid reportingTypeID, string user, string comments) {
			return base.Channel.AddTemplate(templateName, xmldocument, reportingTypeID, user, comments);
		}

		public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddTemplateAsync(string templateName, string xmldocument, System.Guid reportingTypeID, string user, string comments) {
			return base.Channel.AddTemplateAsync(templateName, xmldocument, reportingTypeID, user, comments);
		}

		public System.Nullable<System.Guid> AddReportingType(Enterprise.ServiceData.ReportingType reportingType, System.Collections.Generic.List<string> userOrGroupNames, Enterprise.ServiceData.MilestoneSetting setting) {
			return base.Channel.AddReportingType(reportingType, userOrGroupNames, setting);
		}

		public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddReportingTypeAsync(Enterprise.ServiceData.ReportingType reportingType, System.Collections.Generic.List<string> userOrGroupNames, Enterprise.ServiceData.MilestoneSetting setting) {
			return base.Channel.AddReportingTypeAsync(reportingType, userOrGroupNames, setting);
		}

		public System.Nullable<System.Guid> AddReportingEntity(Enterprise.ServiceData.ReportingEntity entity) {
			return base.Channel.AddReportingEntity(entity);
		}

		public System.Threading.Tasks.Task<System.Nullable<System.Guid>> AddReportingEntityAsync(Enterprise.ServiceData.ReportingEntity entity) {
			return base.Channel.AddReportingEntityAsync(entity);
		}

		public System.Nullable<bool> UpdateReportingType(Enterprise.ServiceData.ReportingType reportingType, Enterprise.ServiceData.ReportingTypeSecurity reportingTypeSecurity, Enterprise.ServiceData.MilestoneSetting reportingTypeMilestoneSettings) {
			return base.Channel.UpdateReportingType(reportingType, reportingTypeSecurity, reportingTypeMilestoneSettings);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> UpdateReportingTypeAsync(Enterprise.ServiceData.ReportingType reportingType, Enterprise.ServiceData.ReportingTypeSecurity reportingTypeSecurity, Enterprise.ServiceData.MilestoneSetting reportingTypeMilestoneSettings) {
			return base.Channel.UpdateReportingTypeAsync(reportingType, reportingTypeSecurity, reportingTypeMilestoneSettings);
		}

		public System.Nullable<bool> UpdateOrganisation(Enterprise.ServiceData.Organisation organisation, Enterprise.ServiceData.OrganisationSecurity security, System.Collections.Generic.List<System.Guid> associatedReportingTypeIds) {
			return base.Channel.UpdateOrganisation(organisation, security, associatedReportingTypeIds);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> UpdateOrganisationAsync(Enterprise.ServiceData.Organisation organisation, Enterprise.ServiceData.OrganisationSecurity security, System.Collections.Generic.List<System.Guid> associatedReportingTypeIds) {
			return base.Channel.UpdateOrganisationAsync(organisation, security, associatedReportingTypeIds);
		}

		public System.Nullable<bool> UpdateReportingEntity(Enterprise.ServiceData.ReportingEntity entityToUpdate) {
			return base.Channel.UpdateReportingEntity(entityToUpdate);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> UpdateReportingEntityAsync(Enterprise.ServiceData.ReportingEntity entityToUpdate) {
			return base.Channel.UpdateReportingEntityAsync(entityToUpdate);
		}

		public System.Nullable<bool> ClosePeriod(System.Guid reportingPeriodID) {
			return base.Channel.ClosePeriod(reportingPeriodID);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> ClosePeriodAsync(System.Guid reportingPeriodID) {
			return base.Channel.ClosePeriodAsync(reportingPeriodID);
		}

		public System.Nullable<bool> ReOpenPeriod(System.Guid reportingPeriodID) {
			return base.Channel.ReOpenPeriod(reportingPeriodID);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> ReOpenPeriodAsync(System.Guid reportingPeriodID) {
			return base.Channel.ReOpenPeriodAsync(reportingPeriodID);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.Period> GetPeriods(string frequencyTypeId) {
			return base.Channel.GetPeriods(frequencyTypeId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Period>> GetPeriodsAsync(string frequencyTypeId) {
			return base.Channel.GetPeriodsAsync(frequencyTypeId);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity> GetReportingEntityInfo(string code, string name, System.Guid reportingTypeId, System.Guid organisationId) {
			return base.Channel.GetReportingEntityInfo(code, name, reportingTypeId, organisationId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity>> GetReportingEntityInfoAsync(string code, string name, System.Guid reportingTypeId, System.Guid organisationId) {
			return base.Channel.GetReportingEntityInfoAsync(code, name, reportingTypeId, organisationId);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.DataSourceInfo> GetDataSourceInfo(System.Guid reportingTypeId) {
			return base.Channel.GetDataSourceInfo(reportingTypeId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DataSourceInfo>> GetDataSourceInfoAsync(System.Guid reportingTypeId) {
			return base.Channel.GetDataSourceInfoAsync(reportingTypeId);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo> GetDocumentInfo(System.Guid reportingTypeId) {
			return base.Channel.GetDocumentInfo(reportingTypeId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo>> GetDocumentInfoAsync(System.Guid reportingTypeId) {
			return base.Channel.GetDocumentInfoAsync(reportingTypeId);
		}

		public System.Nullable<System.Guid> OpenReportingPeriod(string organisationId, string reportingTypeId, string reportingPeriodName, string periodName) {
			return base.Channel.OpenReportingPeriod(organisationId, reportingTypeId, reportingPeriodName, periodName);
		}

		public System.Threading.Tasks.Task<System.Nullable<System.Guid>> OpenReportingPeriodAsync(string organisationId, string reportingTypeId, string reportingPeriodName, string periodName) {
			return base.Channel.OpenReportingPeriodAsync(organisationId, reportingTypeId, reportingPeriodName, periodName);
		}

		public System.Nullable<bool> MarkReportingPeriodDeleted(string reportingPeriodId, bool isDeleted) {
			return base.Channel.MarkReportingPeriodDeleted(reportingPeriodId, isDeleted);
		}

		public System.Threading.Tasks.Task<System.Nullable<bool>> MarkReportingPeriodDeletedAsync(string reportingPeriodId, bool isDeleted) {
			return base.Channel.MarkReportingPeriodDeletedAsync(reportingPeriodId, isDeleted);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.Organisation> GetHierarchy(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetHierarchy(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.Organisation>> GetHierarchyAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetHierarchyAsync(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingType> GetLibraryHierarchy(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetLibraryHierarchy(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingType>> GetLibraryHierarchyAsync(System.Collections.Generic.List<string> currentUserAndUserGroupsCurrentUserBelongsTo) {
			return base.Channel.GetLibraryHierarchyAsync(currentUserAndUserGroupsCurrentUserBelongsTo);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo> GetTemplates(System.Guid reportingTypeID) {
			return base.Channel.GetTemplates(reportingTypeID);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.DocumentInfo>> GetTemplatesAsync(System.Guid reportingTypeID) {
			return base.Channel.GetTemplatesAsync(reportingTypeID);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingPeriod> GetReportingPeriods(string orgId, string reportingTypeId) {
			return base.Channel.GetReportingPeriods(orgId, reportingTypeId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingPeriod>> GetReportingPeriodsAsync(string orgId, string reportingTypeId) {
			return base.Channel.GetReportingPeriodsAsync(orgId, reportingTypeId);
		}

		public System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity> GetReportingEntities(string orgId, string reportingTypeId) {
			return base.Channel.GetReportingEntities(orgId, reportingTypeId);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<Enterprise.ServiceData.ReportingEntity>> GetReportingEntitiesAsync(string orgId, string reportingTypeId) {
			return base.Channel.GetReportingEntitiesAsync(orgId, reportingTypeId);
		}
    }
}
