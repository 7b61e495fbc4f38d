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
public class HFMException : INotifyPropertyChanged {
    
    private int hResultField;
    
    private string errorCodeField;
    
    private string exceptionTypeField;
    
    private string messageField;
    
    private string[] paramsField;
    
    private traceEntry[] serverStackTraceField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
    public int HResult {
        get {
            return this.hResultField;
        }
        set {
            this.hResultField = value;
            this.RaisePropertyChanged("HResult");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
    public string errorCode {
        get {
            return this.errorCodeField;
        }
        set {
            this.errorCodeField = value;
            this.RaisePropertyChanged("errorCode");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
    public string exceptionType {
        get {
            return this.exceptionTypeField;
        }
        set {
            this.exceptionTypeField = value;
            this.RaisePropertyChanged("exceptionType");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
    public string message {
        get {
            return this.messageField;
        }
        set {
            this.messageField = value;
            this.RaisePropertyChanged("message");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("params", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=4)]
    public string[] @params {
        get {
            return this.paramsField;
        }
        set {
            this.paramsField = value;
            this.RaisePropertyChanged("params");
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("serverStackTrace", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Order=5)]
    public traceEntry[] serverStackTrace {
        get {
            return this.serverStackTraceField;
        }
        set {
            this.serverStackTraceField = value;
            this.RaisePropertyChanged("serverStackTrace");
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
