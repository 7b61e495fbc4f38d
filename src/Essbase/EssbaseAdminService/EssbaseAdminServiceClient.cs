namespace Essbase.EssbaseAdminService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
    public class Urid : object, System.ComponentModel.INotifyPropertyChanged {
        private UriType typeField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public UriType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
    public class Uri : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Urid[] uridField;
        
        private UriType typeField;
        
        [System.Xml.Serialization.XmlElementAttribute("urid", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public Urid[] urid {
            get {
                return this.uridField;
            }
            set {
                this.uridField = value;
                this.RaisePropertyChanged("urid");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public UriType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jaxb.dev.java.net/array")]
    public class stringArray : object, System.ComponentModel.INotifyPropertyChanged {
        private string[] itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("item", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=0)]
        public string[] item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                this.RaisePropertyChanged("item");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AdminServiceClient : System.ServiceModel.ClientBase<IAdminService>, IAdminService {
        
        public AdminServiceClient() {
        }
        
        public AdminServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AdminServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseAdminService.startResponse IAdminService.start(Essbase.EssbaseAdminService.startRequest request) {
            return base.Channel.start(request);
        }
        
        public void start(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.startRequest inValue = new Essbase.EssbaseAdminService.startRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseAdminService.startResponse retVal = ((Essbase.EssbaseAdminService.IAdminService)(this)).start(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseAdminService.startResponse> Essbase.EssbaseAdminService.IAdminService.startAsync(Essbase.EssbaseAdminService.startRequest request) {
            return base.Channel.startAsync(request);
        }
        
        public System.Threading.Tasks.Task<Essbase.EssbaseAdminService.startResponse> startAsync(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.startRequest inValue = new Essbase.EssbaseAdminService.startRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseAdminService.IAdminService)(this)).startAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseAdminService.stopResponse IAdminService.stop(Essbase.EssbaseAdminService.stopRequest request) {
            return base.Channel.stop(request);
        }
        
        public void stop(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.stopRequest inValue = new Essbase.EssbaseAdminService.stopRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseAdminService.stopResponse retVal = ((Essbase.EssbaseAdminService.IAdminService)(this)).stop(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseAdminService.stopResponse> Essbase.EssbaseAdminService.IAdminService.stopAsync(Essbase.EssbaseAdminService.stopRequest request) {
            return base.Channel.stopAsync(request);
        }
        
        public System.Threading.Tasks.Task<Essbase.EssbaseAdminService.stopResponse> stopAsync(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.stopRequest inValue = new Essbase.EssbaseAdminService.stopRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseAdminService.IAdminService)(this)).stopAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseAdminService.pingResponse IAdminService.ping(Essbase.EssbaseAdminService.pingRequest request) {
            return base.Channel.ping(request);
        }
        
        public long ping(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.pingRequest inValue = new Essbase.EssbaseAdminService.pingRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseAdminService.pingResponse retVal = ((Essbase.EssbaseAdminService.IAdminService)(this)).ping(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseAdminService.pingResponse> Essbase.EssbaseAdminService.IAdminService.pingAsync(Essbase.EssbaseAdminService.pingRequest request) {
            return base.Channel.pingAsync(request);
        }
        
        public System.Threading.Tasks.Task<Essbase.EssbaseAdminService.pingResponse> pingAsync(Essbase.EssbaseAdminService.Uri arg0) {
            Essbase.EssbaseAdminService.pingRequest inValue = new Essbase.EssbaseAdminService.pingRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseAdminService.IAdminService)(this)).pingAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Essbase.EssbaseAdminService.performResponse IAdminService.perform(Essbase.EssbaseAdminService.performRequest request) {
            return base.Channel.perform(request);
        }
        
        public Essbase.EssbaseAdminService.stringArray[] perform(string arg0) {
            Essbase.EssbaseAdminService.performRequest inValue = new Essbase.EssbaseAdminService.performRequest();
            inValue.arg0 = arg0;
            Essbase.EssbaseAdminService.performResponse retVal = ((Essbase.EssbaseAdminService.IAdminService)(this)).perform(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Essbase.EssbaseAdminService.performResponse> Essbase.EssbaseAdminService.IAdminService.performAsync(Essbase.EssbaseAdminService.performRequest request) {
            return base.Channel.performAsync(request);
        }
        
        public System.Threading.Tasks.Task<Essbase.EssbaseAdminService.performResponse> performAsync(string arg0) {
            Essbase.EssbaseAdminService.performRequest inValue = new Essbase.EssbaseAdminService.performRequest();
            inValue.arg0 = arg0;
            return ((Essbase.EssbaseAdminService.IAdminService)(this)).performAsync(inValue);
        }
    }
}
