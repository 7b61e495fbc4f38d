using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

namespace HFM.Hfm11124WebService
{
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://hfmwebservice.ra.galvetra/")]
public class applicationSession : object, System.ComponentModel.INotifyPropertyChanged {
    
    private int portNumField;
    
    private bool portNumFieldSpecified;
    
    private string serverNameField;
    
    private string sessionIdField;
    
    private int xdsManagementPortNumField;
    
    private bool xdsManagementPortNumFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
    public int portNum {
        get {
            return this.portNumField;
        }
        set {
            this.portNumField = value;
            this.RaisePropertyChanged("portNum");
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool portNumSpecified {
        get {
            return this.portNumFieldSpecified;
        }
        set {
            this.portNumFieldSpecified = value;
            this.RaisePropertyChanged("portNumSpecified");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
    public string serverName {
        get {
            return this.serverNameField;
        }
        set {
            this.serverNameField = value;
            this.RaisePropertyChanged("serverName");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
    public string sessionId {
        get {
            return this.sessionIdField;
        }
        set {
            this.sessionIdField = value;
            this.RaisePropertyChanged("sessionId");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
    public int xdsManagementPortNum {
        get {
            return this.xdsManagementPortNumField;
        }
        set {
            this.xdsManagementPortNumField = value;
            this.RaisePropertyChanged("xdsManagementPortNum");
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool xdsManagementPortNumSpecified {
        get {
            return this.xdsManagementPortNumFieldSpecified;
        }
        set {
            this.xdsManagementPortNumFieldSpecified = value;
            this.RaisePropertyChanged("xdsManagementPortNumSpecified");
        }
    }
    
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
    protected void RaisePropertyChanged(string propertyName) {
        System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null)) {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
}
