namespace Essbase.EssbaseDatasourceService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DatasourceServiceClient : System.ServiceModel.ClientBase<IDatasourceService>, IDatasourceService {
        public DatasourceServiceClient() {
        }
        public DatasourceServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public DatasourceServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public DatasourceServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public DatasourceServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.getResponse1 IDatasourceService.get(Essbase.EssbaseDatasourceService.getRequest request) {
            return base.Channel.get(request);
        }
        public Essbase.EssbaseDatasourceService.BaseObject get(Essbase.EssbaseDatasourceService.Uri arg0) {
            Essbase.EssbaseDatasourceService.getRequest inValue = new Essbase.EssbaseDatasourceService.getRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseDatasourceService.getResponse1 retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).get(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.getResponse1> Essbase.EssbaseDatasourceService.IDatasourceService.getAsync(Essbase.EssbaseDatasourceService.getRequest request) {
            return base.Channel.getAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.getResponse1> getAsync(Essbase.EssbaseDatasourceService.Uri arg0) {
            Essbase.EssbaseDatasourceService.getRequest inValue = new Essbase.EssbaseDatasourceService.getRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).getAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.listResponse IDatasourceService.list(Essbase.EssbaseDatasourceService.listRequest request) {
            return base.Channel.list(request);
        }
        public Essbase.EssbaseDatasourceService.BaseObject[] list(Essbase.EssbaseDatasourceService.UriType arg0, Essbase.EssbaseDatasourceService.Uri arg1) {
            Essbase.EssbaseDatasourceService.listRequest inValue = new Essbase.EssbaseDatasourceService.listRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            Essbase.EssbaseDatasourceService.listResponse retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).list(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.listResponse> Essbase.EssbaseDatasourceService.IDatasourceService.listAsync(Essbase.EssbaseDatasourceService.listRequest request) {
            return base.Channel.listAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.listResponse> listAsync(Essbase.EssbaseDatasourceService.UriType arg0, Essbase.EssbaseDatasourceService.Uri arg1) {
            Essbase.EssbaseDatasourceService.listRequest inValue = new Essbase.EssbaseDatasourceService.listRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).listAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.deleteResponse1 IDatasourceService.delete(Essbase.EssbaseDatasourceService.deleteRequest request) {
            return base.Channel.delete(request);
        }
        public void delete(Essbase.EssbaseDatasourceService.Uri arg0) {
            Essbase.EssbaseDatasourceService.deleteRequest inValue = new Essbase.EssbaseDatasourceService.deleteRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseDatasourceService.deleteResponse1 retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).delete(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.deleteResponse1> Essbase.EssbaseDatasourceService.IDatasourceService.deleteAsync(Essbase.EssbaseDatasourceService.deleteRequest request) {
            return base.Channel.deleteAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.deleteResponse1> deleteAsync(Essbase.EssbaseDatasourceService.Uri arg0) {
            Essbase.EssbaseDatasourceService.deleteRequest inValue = new Essbase.EssbaseDatasourceService.deleteRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).deleteAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.renameResponse1 IDatasourceService.rename(Essbase.EssbaseDatasourceService.renameRequest request) {
            return base.Channel.rename(request);
        }
        public void rename(Essbase.EssbaseDatasourceService.Uri arg0, string arg1) {
            Essbase.EssbaseDatasourceService.renameRequest inValue = new Essbase.EssbaseDatasourceService.renameRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            Essbase.EssbaseDatasourceService.renameResponse1 retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).rename(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.renameResponse1> Essbase.EssbaseDatasourceService.IDatasourceService.renameAsync(Essbase.EssbaseDatasourceService.renameRequest request) {
            return base.Channel.renameAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.renameResponse1> renameAsync(Essbase.EssbaseDatasourceService.Uri arg0, string arg1) {
            Essbase.EssbaseDatasourceService.renameRequest inValue = new Essbase.EssbaseDatasourceService.renameRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).renameAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.createResponse1 IDatasourceService.create(Essbase.EssbaseDatasourceService.createRequest request) {
            return base.Channel.create(request);
        }
        public Essbase.EssbaseDatasourceService.BaseObject create(Essbase.EssbaseDatasourceService.BaseObject arg0) {
            Essbase.EssbaseDatasourceService.createRequest inValue = new Essbase.EssbaseDatasourceService.createRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseDatasourceService.createResponse1 retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).create(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.createResponse1> Essbase.EssbaseDatasourceService.IDatasourceService.createAsync(Essbase.EssbaseDatasourceService.createRequest request) {
            return base.Channel.createAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.createResponse1> createAsync(Essbase.EssbaseDatasourceService.BaseObject arg0) {
            Essbase.EssbaseDatasourceService.createRequest inValue = new Essbase.EssbaseDatasourceService.createRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).createAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.updateResponse1 IDatasourceService.update(Essbase.EssbaseDatasourceService.updateRequest request) {
            return base.Channel.update(request);
        }
        public Essbase.EssbaseDatasourceService.BaseObject update(Essbase.EssbaseDatasourceService.BaseObject arg0) {
            Essbase.EssbaseDatasourceService.updateRequest inValue = new Essbase.EssbaseDatasourceService.updateRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseDatasourceService.updateResponse1 retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).update(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.updateResponse1> Essbase.EssbaseDatasourceService.IDatasourceService.updateAsync(Essbase.EssbaseDatasourceService.updateRequest request) {
            return base.Channel.updateAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.updateResponse1> updateAsync(Essbase.EssbaseDatasourceService.BaseObject arg0) {
            Essbase.EssbaseDatasourceService.updateRequest inValue = new Essbase.EssbaseDatasourceService.updateRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).updateAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseDatasourceService.getTypesResponse IDatasourceService.getTypes(Essbase.EssbaseDatasourceService.getTypesRequest request) {
            return base.Channel.getTypes(request);
        }
        public Essbase.EssbaseDatasourceService.BaseObject[] getTypes() {
            Essbase.EssbaseDatasourceService.getTypesRequest inValue = new Essbase.EssbaseDatasourceService.getTypesRequest();
            Essbase.EssbaseDatasourceService.getTypesResponse retVal = ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).getTypes(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.getTypesResponse> Essbase.EssbaseDatasourceService.IDatasourceService.getTypesAsync(Essbase.EssbaseDatasourceService.getTypesRequest request) {
            return base.Channel.getTypesAsync(request);
        }
        public System.Threading.Tasks.Task<Essbase.EssbaseDatasourceService.getTypesResponse> getTypesAsync() {
            Essbase.EssbaseDatasourceService.getTypesRequest inValue = new Essbase.EssbaseDatasourceService.getTypesRequest();
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).getTypesAsync(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IDatasourceService.dummyToGenerateTypes(Essbase.EssbaseDatasourceService.dummyToGenerateTypes1 request) {
            base.Channel.dummyToGenerateTypes(request);
        }
        public void dummyToGenerateTypes(Essbase.EssbaseDatasourceService.EssbaseServer arg0, Essbase.EssbaseDatasourceService.EssbaseApplication arg1, Essbase.EssbaseDatasourceService.EssbaseCube arg2) {
            Essbase.EssbaseDatasourceService.dummyToGenerateTypes1 inValue = new Essbase.EssbaseDatasourceService.dummyToGenerateTypes1();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).dummyToGenerateTypes(inValue);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task Essbase.EssbaseDatasourceService.IDatasourceService.dummyToGenerateTypesAsync(Essbase.EssbaseDatasourceService.dummyToGenerateTypes1 request) {
            return base.Channel.dummyToGenerateTypesAsync(request);
        }
        public System.Threading.Tasks.Task dummyToGenerateTypesAsync(Essbase.EssbaseDatasourceService.EssbaseServer arg0, Essbase.EssbaseDatasourceService.EssbaseApplication arg1, Essbase.EssbaseDatasourceService.EssbaseCube arg2) {
            Essbase.EssbaseDatasourceService.dummyToGenerateTypes1 inValue = new Essbase.EssbaseDatasourceService.dummyToGenerateTypes1();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            return ((Essbase.EssbaseDatasourceService.IDatasourceService)(this)).dummyToGenerateTypesAsync(inValue);
        }
    }
}
