using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;


namespace Essbase.EssbaseQueryService {
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(zoomOptions))]
    public class options : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool aliasNamesField = false;
        
        private string aliasTableField;
        
        private bool displayMemberAndUniqueNameField = false;
        
        private bool dataLessNavigationField = false;
        
        private bool displayUnknownMembersField = false;
        
        private bool drillThroughCodingField = false;
        
        private bool emptyGridErrorField = false;
        
        private bool extendedMemberCommentField = false;
        
        private bool formattedValuesField = false;
        
        private bool includeSelectionField = false;
        
        private indentStyleType indentStyleField = indentStyleType.none;
        
        private bool processMissingField = false;
        
        private bool repeatMemberNamesField = false;
        
        private bool specifyLatestMemberField = false;
        
        private string latestMemberNameField;
        
        private bool suppressMissingField = false;
        
        private bool suppressNumericValuesField = false;
        
        private bool suppressUnderscoreField = false;
        
        private bool suppressZeroField = false;
        
        private bool uniqueNameOnlyField = false;
        
        private bool uRLDrillThroughField = false;
        
        private bool bothForRowDimensionsField = false;

        public options() {
            this.aliasNamesField = false;
            this.displayMemberAndUniqueNameField = false;
            this.dataLessNavigationField = false;
            this.displayUnknownMembersField = false;
            this.drillThroughCodingField = false;
            this.emptyGridErrorField = false;
            this.extendedMemberCommentField = false;
            this.formattedValuesField = false;
            this.includeSelectionField = false;
            this.indentStyleField = indentStyleType.none;
            this.processMissingField = false;
            this.repeatMemberNamesField = false;
            this.specifyLatestMemberField = false;
            this.suppressMissingField = false;
            this.suppressNumericValuesField = false;
            this.suppressUnderscoreField = false;
            this.suppressZeroField = false;
            this.uniqueNameOnlyField = false;
            this.uRLDrillThroughField = false;
            this.bothForRowDimensionsField = false;
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public bool aliasNames {
            get {
                return this.aliasNamesField;
            }
            set {
                this.aliasNamesField = value;
                this.RaisePropertyChanged("aliasNames");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string aliasTable {
            get {
                return this.aliasTableField;
            }
            set {
                this.aliasTableField = value;
                this.RaisePropertyChanged("aliasTable");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public bool displayMemberAndUniqueName {
            get {
                return this.displayMemberAndUniqueNameField;
            }
            set {
                this.displayMemberAndUniqueNameField = value;
                this.RaisePropertyChanged("displayMemberAndUniqueName");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public bool dataLessNavigation {
            get {
                return this.dataLessNavigationField;
            }
            set {
                this.dataLessNavigationField = value;
                this.RaisePropertyChanged("dataLessNavigation");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public bool displayUnknownMembers {
            get {
                return this.displayUnknownMembersField;
            }
            set {
                this.displayUnknownMembersField = value;
                this.RaisePropertyChanged("displayUnknownMembers");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public bool drillThroughCoding {
            get {
                return this.drillThroughCodingField;
            }
            set {
                this.drillThroughCodingField = value;
                this.RaisePropertyChanged("drillThroughCoding");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=6)]
        public bool emptyGridError {
            get {
                return this.emptyGridErrorField;
            }
            set {
                this.emptyGridErrorField = value;
                this.RaisePropertyChanged("emptyGridError");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=7)]
        public bool extendedMemberComment {
            get {
                return this.extendedMemberCommentField;
            }
            set {
                this.extendedMemberCommentField = value;
                this.RaisePropertyChanged("extendedMemberComment");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=8)]
        public bool formattedValues {
            get {
                return this.formattedValuesField;
            }
            set {
                this.formattedValuesField = value;
                this.RaisePropertyChanged("formattedValues");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=9)]
        public bool includeSelection {
            get {
                return this.includeSelectionField;
            }
            set {
                this.includeSelectionField = value;
                this.RaisePropertyChanged("includeSelection");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=10)]
        [System.ComponentModel.DefaultValueAttribute(indentStyleType.none)]
        public indentStyleType indentStyle {
            get {
                return this.indentStyleField;
            }
            set {
                this.indentStyleField = value;
                this.RaisePropertyChanged("indentStyle");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=11)]
        public bool processMissing {
            get {
                return this.processMissingField;
            }
            set {
                this.processMissingField = value;
                this.RaisePropertyChanged("processMissing");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=12)]
        public bool repeatMemberNames {
            get {
                return this.repeatMemberNamesField;
            }
            set {
                this.repeatMemberNamesField = value;
                this.RaisePropertyChanged("repeatMemberNames");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=13)]
        public bool specifyLatestMember {
            get {
                return this.specifyLatestMemberField;
            }
            set {
                this.specifyLatestMemberField = value;
                this.RaisePropertyChanged("specifyLatestMember");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=14)]
        public string latestMemberName {
            get {
                return this.latestMemberNameField;
            }
            set {
                this.latestMemberNameField = value;
                this.RaisePropertyChanged("latestMemberName");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=15)]
        public bool suppressMissing {
            get {
                return this.suppressMissingField;
            }
            set {
                this.suppressMissingField = value;
                this.RaisePropertyChanged("suppressMissing");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=16)]
        public bool suppressNumericValues {
            get {
                return this.suppressNumericValuesField;
            }
            set {
                this.suppressNumericValuesField = value;
                this.RaisePropertyChanged("suppressNumericValues");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=17)]
        public bool suppressUnderscore {
            get {
                return this.suppressUnderscoreField;
            }
            set {
                this.suppressUnderscoreField = value;
                this.RaisePropertyChanged("suppressUnderscore");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=18)]
        public bool suppressZero {
            get {
                return this.suppressZeroField;
            }
            set {
                this.suppressZeroField = value;
                this.RaisePropertyChanged("suppressZero");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=19)]
        public bool uniqueNameOnly {
            get {
                return this.uniqueNameOnlyField;
            }
            set {
                this.uniqueNameOnlyField = value;
                this.RaisePropertyChanged("uniqueNameOnly");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=20)]
        public bool URLDrillThrough {
            get {
                return this.uRLDrillThroughField;
            }
            set {
                this.uRLDrillThroughField = value;
                this.RaisePropertyChanged("URLDrillThrough");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=21)]
        public bool bothForRowDimensions {
            get {
                return this.bothForRowDimensionsField;
            }
            set {
                this.bothForRowDimensionsField = value;
                this.RaisePropertyChanged("bothForRowDimensions");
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
    public class zoomOptions : options {
        
        private drillLevelType drillLevelField;
        
        private bool drillLevelFieldSpecified;
        
        private bool hybridAnalysisEnabledField = false;
        
        private bool selectionOnlyField = false;
        
        private bool withinSelectedGroupField = false;

        public zoomOptions() {
            this.hybridAnalysisEnabledField = false;
            this.selectionOnlyField = false;
            this.withinSelectedGroupField = false;
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public drillLevelType drillLevel {
            get {
                return this.drillLevelField;
            }
            set {
                this.drillLevelField = value;
                this.RaisePropertyChanged("drillLevel");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool drillLevelSpecified {
            get {
                return this.drillLevelFieldSpecified;
            }
            set {
                this.drillLevelFieldSpecified = value;
                this.RaisePropertyChanged("drillLevelSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public bool hybridAnalysisEnabled {
            get {
                return this.hybridAnalysisEnabledField;
            }
            set {
                this.hybridAnalysisEnabledField = value;
                this.RaisePropertyChanged("hybridAnalysisEnabled");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public bool selectionOnly {
            get {
                return this.selectionOnlyField;
            }
            set {
                this.selectionOnlyField = value;
                this.RaisePropertyChanged("selectionOnly");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public bool withinSelectedGroup {
            get {
                return this.withinSelectedGroupField;
            }
            set {
                this.withinSelectedGroupField = value;
                this.RaisePropertyChanged("withinSelectedGroup");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://essbase.webservices.oracle/types")]
    public class QueryOptions : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool dataLessField = false;
        
        private bool hideRestrictedDataField = false;
        
        private bool cellAttributesField = false;
        
        private bool formatStringField = false;
        
        private bool formattedCellValueField = false;
        
        private bool meaninglessCellsField = false;
        
        private bool processMissingCellsField = false;
        
        private bool smartListNameField = false;
        
        private bool uRLDrillThroughField = false;
        
        private bool xMLAModeField = false;
        
        private bool memberNameField = true;
        
        private bool aliasNameField = false;
        
        private string resultFormatField = "MDDataSet";

        public QueryOptions() {
            this.dataLessField = false;
            this.hideRestrictedDataField = false;
            this.cellAttributesField = false;
            this.formatStringField = false;
            this.formattedCellValueField = false;
            this.meaninglessCellsField = false;
            this.processMissingCellsField = false;
            this.smartListNameField = false;
            this.uRLDrillThroughField = false;
            this.xMLAModeField = false;
            this.memberNameField = true;
            this.aliasNameField = false;
            this.resultFormatField = "MDDataSet";
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool dataLess {
            get {
                return this.dataLessField;
            }
            set {
                this.dataLessField = value;
                this.RaisePropertyChanged("dataLess");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool hideRestrictedData {
            get {
                return this.hideRestrictedDataField;
            }
            set {
                this.hideRestrictedDataField = value;
                this.RaisePropertyChanged("hideRestrictedData");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool cellAttributes {
            get {
                return this.cellAttributesField;
            }
            set {
                this.cellAttributesField = value;
                this.RaisePropertyChanged("cellAttributes");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool formatString {
            get {
                return this.formatStringField;
            }
            set {
                this.formatStringField = value;
                this.RaisePropertyChanged("formatString");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool formattedCellValue {
            get {
                return this.formattedCellValueField;
            }
            set {
                this.formattedCellValueField = value;
                this.RaisePropertyChanged("formattedCellValue");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool meaninglessCells {
            get {
                return this.meaninglessCellsField;
            }
            set {
                this.meaninglessCellsField = value;
                this.RaisePropertyChanged("meaninglessCells");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool processMissingCells {
            get {
                return this.processMissingCellsField;
            }
            set {
                this.processMissingCellsField = value;
                this.RaisePropertyChanged("processMissingCells");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool smartListName {
            get {
                return this.smartListNameField;
            }
            set {
                this.smartListNameField = value;
                this.RaisePropertyChanged("smartListName");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool URLDrillThrough {
            get {
                return this.uRLDrillThroughField;
            }
            set {
                this.uRLDrillThroughField = value;
                this.RaisePropertyChanged("URLDrillThrough");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool XMLAMode {
            get {
                return this.xMLAModeField;
            }
            set {
                this.xMLAModeField = value;
                this.RaisePropertyChanged("XMLAMode");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool memberName {
            get {
                return this.memberNameField;
            }
            set {
                this.memberNameField = value;
                this.RaisePropertyChanged("memberName");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool aliasName {
            get {
                return this.aliasNameField;
            }
            set {
                this.aliasNameField = value;
                this.RaisePropertyChanged("aliasName");
            }
        }
        
        [System.Xml.Serialization.XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute("MDDataSet")]
        public string resultFormat {
            get {
                return this.resultFormatField;
            }
            set {
                this.resultFormatField = value;
                this.RaisePropertyChanged("resultFormat");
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/types")]
    public class Query : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Uri uRIField;
        
        private string textField;
        
        private QueryOptions optionsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public Uri URI {
            get {
                return this.uRIField;
            }
            set {
                this.uRIField = value;
                this.RaisePropertyChanged("URI");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public QueryOptions Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
                this.RaisePropertyChanged("Options");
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
}

namespace Essbase.EssbaseQueryService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://essbase.webservices.oracle/etypes")]
    public class queryMemberOptions : queryBaseOptions {
        
        private string inputString2Field;
        
        private string intputString1Field;
        
        private QueryOption queryOptionField;
        
        private bool queryOptionFieldSpecified;
        
        private QueryType queryTypeField;
        
        private bool queryTypeFieldSpecified;
        
        private int startMemberIndexField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string inputString2 {
            get {
                return this.inputString2Field;
            }
            set {
                this.inputString2Field = value;
                this.RaisePropertyChanged("inputString2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string intputString1 {
            get {
                return this.intputString1Field;
            }
            set {
                this.intputString1Field = value;
                this.RaisePropertyChanged("intputString1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public QueryOption queryOption {
            get {
                return this.queryOptionField;
            }
            set {
                this.queryOptionField = value;
                this.RaisePropertyChanged("queryOption");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool queryOptionSpecified {
            get {
                return this.queryOptionFieldSpecified;
            }
            set {
                this.queryOptionFieldSpecified = value;
                this.RaisePropertyChanged("queryOptionSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public QueryType queryType {
            get {
                return this.queryTypeField;
            }
            set {
                this.queryTypeField = value;
                this.RaisePropertyChanged("queryType");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool queryTypeSpecified {
            get {
                return this.queryTypeFieldSpecified;
            }
            set {
                this.queryTypeFieldSpecified = value;
                this.RaisePropertyChanged("queryTypeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public int startMemberIndex {
            get {
                return this.startMemberIndexField;
            }
            set {
                this.startMemberIndexField = value;
                this.RaisePropertyChanged("startMemberIndex");
            }
        }
    }
}
