namespace HFM.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
        "", "15.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public string HFMDomain {
            get {
                return ((string)(this["HFMDomain"]));
            }
            set {
                this["HFMDomain"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public string HFMUserName {
            get {
                return ((string)(this["HFMUserName"]));
            }
            set {
                this["HFMUserName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public string HFMPassword {
            get {
                return ((string)(this["HFMPassword"]));
            }
            set {
                this["HFMPassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public string HFMUrl {
            get {
                return ((string)(this["HFMUrl"]));
            }
            set {
                this["HFMUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public global::System.ServiceModel.SecurityMode HFMSSLSecurityMode {
            get {
                return ((global::System.ServiceModel.SecurityMode)(this["HFMSSLSecurityMode"]));
            }
            set {
                this["HFMSSLSecurityMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public global::System.ServiceModel.HttpClientCredentialType HFMSSLTransportClientCredentialType {
            get {
                return ((global::System.ServiceModel.HttpClientCredentialType)(this["HFMSSLTransportClientCredentialType"]));
            }
            set {
                this["HFMSSLTransportClientCredentialType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public global::System.ServiceModel.HttpProxyCredentialType HFMSSLProxyCredentialType {
            get {
                return ((global::System.ServiceModel.HttpProxyCredentialType)(this["HFMSSLProxyCredentialType"]));
            }
            set {
                this["HFMSSLProxyCredentialType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public global::System.ServiceModel.MessageCredentialType HFMSSLMessageClientCredentialType {
            get {
                return ((global::System.ServiceModel.MessageCredentialType)(this["HFMSSLMessageClientCredentialType"]));
            }
            set {
                this["HFMSSLMessageClientCredentialType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public string HFMSSLAlgorithmSuite {
            get {
                return ((string)(this["HFMSSLAlgorithmSuite"]));
            }
            set {
                this["HFMSSLAlgorithmSuite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
        public bool HFMSSLIsMultiDomainEnvironment {
            get {
                return ((bool)(this["HFMSSLIsMultiDomainEnvironment"]));
            }
            set {
                this["HFMSSLIsMultiDomainEnvironment"] = value;
            }
        }
    }
}
