namespace HFM.Hfm11124WebService
{
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class HfmWebServiceClient : System.ServiceModel.ClientBase<HfmWebService>, HfmWebService
    {
        
        public HfmWebServiceClient()
        {
        }
        
        public HfmWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public HfmWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public HfmWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public HfmWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public bool isCustomDimensionMemberValid(applicationSession session, string dimensionName, string memberName)
        {
            isCustomDimensionMemberValidRequest inValue = new isCustomDimensionMemberValidRequest();
            inValue.session = session;
            inValue.dimensionName = dimensionName;
            inValue.memberName = memberName;
            isCustomDimensionMemberValidResponse retVal = ((HfmWebService)(this)).isCustomDimensionMemberValid(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isCustomDimensionMemberValidResponse HfmWebService.isCustomDimensionMemberValid(isCustomDimensionMemberValidRequest request)
        {
            return base.Channel.isCustomDimensionMemberValid(request);
        }
        
        public System.Threading.Tasks.Task<isCustomDimensionMemberValidResponse> isCustomDimensionMemberValidAsync(applicationSession session, string dimensionName, string memberName)
        {
            isCustomDimensionMemberValidRequest inValue = new isCustomDimensionMemberValidRequest();
            inValue.session = session;
            inValue.dimensionName = dimensionName;
            inValue.memberName = memberName;
            return ((HfmWebService)(this)).isCustomDimensionMemberValidAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<isCustomDimensionMemberValidResponse> HfmWebService.isCustomDimensionMemberValidAsync(isCustomDimensionMemberValidRequest request)
        {
            return base.Channel.isCustomDimensionMemberValidAsync(request);
        }
        
        public string[] getApplicationNames(string userName, string password, string clusterName)
        {
            getApplicationNamesRequest inValue = new getApplicationNamesRequest();
            inValue.userName = userName;
            inValue.password = password;
            inValue.clusterName = clusterName;
            getApplicationNamesResponse retVal = ((HfmWebService)(this)).getApplicationNames(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getApplicationNamesResponse HfmWebService.getApplicationNames(getApplicationNamesRequest request)
        {
            return base.Channel.getApplicationNames(request);
        }
        
        public System.Threading.Tasks.Task<getApplicationNamesResponse> getApplicationNamesAsync(string userName, string password, string clusterName)
        {
            getApplicationNamesRequest inValue = new getApplicationNamesRequest();
            inValue.userName = userName;
            inValue.password = password;
            inValue.clusterName = clusterName;
            return ((HfmWebService)(this)).getApplicationNamesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getApplicationNamesResponse> HfmWebService.getApplicationNamesAsync(getApplicationNamesRequest request)
        {
            return base.Channel.getApplicationNamesAsync(request);
        }
        
        public applicationMetadata getApplicationMetadata(applicationSession session)
        {
            getApplicationMetadataRequest inValue = new getApplicationMetadataRequest();
            inValue.session = session;
            getApplicationMetadataResponse retVal = ((HfmWebService)(this)).getApplicationMetadata(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getApplicationMetadataResponse HfmWebService.getApplicationMetadata(getApplicationMetadataRequest request)
        {
            return base.Channel.getApplicationMetadata(request);
        }
        
        public System.Threading.Tasks.Task<getApplicationMetadataResponse> getApplicationMetadataAsync(applicationSession session)
        {
            getApplicationMetadataRequest inValue = new getApplicationMetadataRequest();
            inValue.session = session;
            return ((HfmWebService)(this)).getApplicationMetadataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getApplicationMetadataResponse> HfmWebService.getApplicationMetadataAsync(getApplicationMetadataRequest request)
        {
            return base.Channel.getApplicationMetadataAsync(request);
        }
        
        public povData[] getCellData(applicationSession session, pov[] povs)
        {
            getCellDataRequest inValue = new getCellDataRequest();
            inValue.session = session;
            inValue.povs = povs;
            getCellDataResponse retVal = ((HfmWebService)(this)).getCellData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCellDataResponse HfmWebService.getCellData(getCellDataRequest request)
        {
            return base.Channel.getCellData(request);
        }
        
        public System.Threading.Tasks.Task<getCellDataResponse> getCellDataAsync(applicationSession session, pov[] povs)
        {
            getCellDataRequest inValue = new getCellDataRequest();
            inValue.session = session;
            inValue.povs = povs;
            return ((HfmWebService)(this)).getCellDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getCellDataResponse> HfmWebService.getCellDataAsync(getCellDataRequest request)
        {
            return base.Channel.getCellDataAsync(request);
        }
        
        public void closeApplication(applicationSession session)
        {
            closeApplicationRequest inValue = new closeApplicationRequest();
            inValue.session = session;
            ((HfmWebService)(this)).closeApplication(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        closeApplicationResponse HfmWebService.closeApplication(closeApplicationRequest request)
        {
            return base.Channel.closeApplication(request);
        }
        
        public System.Threading.Tasks.Task<closeApplicationResponse> closeApplicationAsync(applicationSession session)
        {
            closeApplicationRequest inValue = new closeApplicationRequest();
            inValue.session = session;
            return ((HfmWebService)(this)).closeApplicationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<closeApplicationResponse> HfmWebService.closeApplicationAsync(closeApplicationRequest request)
        {
            return base.Channel.closeApplicationAsync(request);
        }
        
        public string[] getClusterNames()
        {
            getClusterNamesRequest inValue = new getClusterNamesRequest();
            getClusterNamesResponse retVal = ((HfmWebService)(this)).getClusterNames(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getClusterNamesResponse HfmWebService.getClusterNames(getClusterNamesRequest request)
        {
            return base.Channel.getClusterNames(request);
        }
        
        public System.Threading.Tasks.Task<getClusterNamesResponse> getClusterNamesAsync()
        {
            getClusterNamesRequest inValue = new getClusterNamesRequest();
            return ((HfmWebService)(this)).getClusterNamesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getClusterNamesResponse> HfmWebService.getClusterNamesAsync(getClusterNamesRequest request)
        {
            return base.Channel.getClusterNamesAsync(request);
        }
        
        public applicationSession openApplication(string userName, string password, string clusterName, string applicationName)
        {
            openApplicationRequest inValue = new openApplicationRequest();
            inValue.userName = userName;
            inValue.password = password;
            inValue.clusterName = clusterName;
            inValue.applicationName = applicationName;
            openApplicationResponse retVal = ((HfmWebService)(this)).openApplication(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        openApplicationResponse HfmWebService.openApplication(openApplicationRequest request)
        {
            return base.Channel.openApplication(request);
        }
        
        public System.Threading.Tasks.Task<openApplicationResponse> openApplicationAsync(string userName, string password, string clusterName, string applicationName)
        {
            openApplicationRequest inValue = new openApplicationRequest();
            inValue.userName = userName;
            inValue.password = password;
            inValue.clusterName = clusterName;
            inValue.applicationName = applicationName;
            return ((HfmWebService)(this)).openApplicationAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<openApplicationResponse> HfmWebService.openApplicationAsync(openApplicationRequest request)
        {
            return base.Channel.openApplicationAsync(request);
        }
    }
}
