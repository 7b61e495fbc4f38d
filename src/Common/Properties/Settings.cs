/*
 * Exposes per-user settings through ApplicationSettingsBase. Every property reads and writes the
 * base indexer under a key identical to its own name. Its attributes make it user-scoped, with a
 * default written as text. Default hands out one synchronized instance built when the type is
 * initialized, so all callers share the same values. Assigning a property changes only the
 * in-memory value; it reaches the user's stored configuration when Save on the base class is
 * called, and the next run reads it back instead of the default.
 */
namespace Common.Properties {
    
    /// <summary>
    /// User settings shared by the parts: the template folder, the licence data, how zero and
    /// negative values show, and the report style new tables start with. Each value starts at its
    /// default and is kept per user once saved.
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, so concurrent reads and writes through
        /// Default are serialized; the instance is built once, at type initialization.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Returns that same instance on every call, so a change made through it is seen by every
        /// reader.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// UserScopedSetting makes the value writable and kept separately for each user account;
        /// DefaultSettingValue supplies the text used when nothing has been stored yet. The base
        /// class discovers settings by reflecting over properties that carry these attributes.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultTemplateFolder {
            get {
                // The indexer key must equal the property name, because the base class registers
                // each setting under its property name and a key it does not know throws
                // SettingsPropertyNotFoundException; the cast receives a value already converted
                // to string.
                return ((string)(this["DefaultTemplateFolder"]));
            }
            set {
                // The base setter raises SettingChanging first, where a handler may cancel the
                // change, and PropertyChanged after the value is stored; nothing is written to
                // disk until Save.
                this["DefaultTemplateFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CodeIsLocallyGenerated {
            get {
                // Unboxes to bool; the base class has already converted the stored text to the
                // property's type.
                return ((bool)(this["CodeIsLocallyGenerated"]));
            }
            set {
                this["CodeIsLocallyGenerated"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseData {
            get {
                return ((string)(this["LicenseData"]));
            }
            set {
                this["LicenseData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseCode {
            get {
                return ((string)(this["LicenseCode"]));
            }
            set {
                this["LicenseCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayNegativeNumericItems {
            get {
                return ((bool)(this["DisplayNegativeNumericItems"]));
            }
            set {
                this["DisplayNegativeNumericItems"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayZeroValueNumericItems {
            get {
                return ((bool)(this["DisplayZeroValueNumericItems"]));
            }
            set {
                this["DisplayZeroValueNumericItems"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-")]
        public string DisplayZeroValueNumericItemsOutsideTablesAs {
            get {
                return ((string)(this["DisplayZeroValueNumericItemsOutsideTablesAs"]));
            }
            set {
                this["DisplayZeroValueNumericItemsOutsideTablesAs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ExcelShouldUseDimensionNames {
            get {
                return ((bool)(this["ExcelShouldUseDimensionNames"]));
            }
            set {
                this["ExcelShouldUseDimensionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.75")]
        public float Indentation {
            get {
                return ((float)(this["Indentation"]));
            }
            set {
                this["Indentation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.13")]
        public double DecimalTabStopIndentation {
            get {
                return ((double)(this["DecimalTabStopIndentation"]));
            }
            set {
                this["DecimalTabStopIndentation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF446EA2")]
        public string ReportStyle_HeaderColor {
            get {
                return ((string)(this["ReportStyle_HeaderColor"]));
            }
            set {
                this["ReportStyle_HeaderColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_UseCurrencyScaleHeader {
            get {
                return ((bool)(this["ReportStyle_UseCurrencyScaleHeader"]));
            }
            set {
                this["ReportStyle_UseCurrencyScaleHeader"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CurrencyAndScale")]
        public string ReportStyle_CurrencyScaleOption {
            get {
                return ((string)(this["ReportStyle_CurrencyScaleOption"]));
            }
            set {
                this["ReportStyle_CurrencyScaleOption"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Symbol")]
        public string ReportStyle_CurrencySymbolOrISOOption {
            get {
                return ((string)(this["ReportStyle_CurrencySymbolOrISOOption"]));
            }
            set {
                this["ReportStyle_CurrencySymbolOrISOOption"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ReportStyle_SeparateRowsForCurrencyAndScale {
            get {
                return ((bool)(this["ReportStyle_SeparateRowsForCurrencyAndScale"]));
            }
            set {
                this["ReportStyle_SeparateRowsForCurrencyAndScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Year")]
        public string ReportStyle_PeriodLabelStyle {
            get {
                return ((string)(this["ReportStyle_PeriodLabelStyle"]));
            }
            set {
                this["ReportStyle_PeriodLabelStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Note")]
        public string ReportStyle_HeaderText_Note {
            get {
                return ((string)(this["ReportStyle_HeaderText_Note"]));
            }
            set {
                this["ReportStyle_HeaderText_Note"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%")]
        public string ReportStyle_HeaderText_HundredthsOrPercentages {
            get {
                return ((string)(this["ReportStyle_HeaderText_HundredthsOrPercentages"]));
            }
            set {
                this["ReportStyle_HeaderText_HundredthsOrPercentages"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ReportStyle_HeaderText_Absolute {
            get {
                return ((string)(this["ReportStyle_HeaderText_Absolute"]));
            }
            set {
                this["ReportStyle_HeaderText_Absolute"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("'000")]
        public string ReportStyle_HeaderText_Thousands {
            get {
                return ((string)(this["ReportStyle_HeaderText_Thousands"]));
            }
            set {
                this["ReportStyle_HeaderText_Thousands"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("m")]
        public string ReportStyle_HeaderText_Millions {
            get {
                return ((string)(this["ReportStyle_HeaderText_Millions"]));
            }
            set {
                this["ReportStyle_HeaderText_Millions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bn")]
        public string ReportStyle_HeaderText_ShortScaleBillions {
            get {
                return ((string)(this["ReportStyle_HeaderText_ShortScaleBillions"]));
            }
            set {
                this["ReportStyle_HeaderText_ShortScaleBillions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("tn")]
        public string ReportStyle_HeaderText_ShortScaleTrillions {
            get {
                return ((string)(this["ReportStyle_HeaderText_ShortScaleTrillions"]));
            }
            set {
                this["ReportStyle_HeaderText_ShortScaleTrillions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_BlankRowBeforeSubtotal {
            get {
                return ((bool)(this["ReportStyle_BlankRowBeforeSubtotal"]));
            }
            set {
                this["ReportStyle_BlankRowBeforeSubtotal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_BlankRowAfterSubtotal {
            get {
                return ((bool)(this["ReportStyle_BlankRowAfterSubtotal"]));
            }
            set {
                this["ReportStyle_BlankRowAfterSubtotal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_BlankRowBeforeGrandTotal {
            get {
                return ((bool)(this["ReportStyle_BlankRowBeforeGrandTotal"]));
            }
            set {
                this["ReportStyle_BlankRowBeforeGrandTotal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_BlankRowAfterGrandTotal {
            get {
                return ((bool)(this["ReportStyle_BlankRowAfterGrandTotal"]));
            }
            set {
                this["ReportStyle_BlankRowAfterGrandTotal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.5")]
        public double ReportStyle_NumericColumnWidthInCm {
            get {
                return ((double)(this["ReportStyle_NumericColumnWidthInCm"]));
            }
            set {
                this["ReportStyle_NumericColumnWidthInCm"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        public string ReportStyle_LineColour {
            get {
                return ((string)(this["ReportStyle_LineColour"]));
            }
            set {
                this["ReportStyle_LineColour"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WholeTable")]
        public string ReportStyle_LineSpan {
            get {
                return ((string)(this["ReportStyle_LineSpan"]));
            }
            set {
                this["ReportStyle_LineSpan"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AfterDescription")]
        public string ReportStyle_NoteColumnPosition {
            get {
                return ((string)(this["ReportStyle_NoteColumnPosition"]));
            }
            set {
                this["ReportStyle_NoteColumnPosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_SubtotalLineAbove {
            get {
                return ((bool)(this["ReportStyle_SubtotalLineAbove"]));
            }
            set {
                this["ReportStyle_SubtotalLineAbove"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ReportStyle_SubtitalIsItalics {
            get {
                return ((bool)(this["ReportStyle_SubtitalIsItalics"]));
            }
            set {
                this["ReportStyle_SubtitalIsItalics"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_SubtotalIsBold {
            get {
                return ((bool)(this["ReportStyle_SubtotalIsBold"]));
            }
            set {
                this["ReportStyle_SubtotalIsBold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string ReportStyle_SubtotalLineStyle {
            get {
                return ((string)(this["ReportStyle_SubtotalLineStyle"]));
            }
            set {
                this["ReportStyle_SubtotalLineStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_GrandTotalIsBold {
            get {
                return ((bool)(this["ReportStyle_GrandTotalIsBold"]));
            }
            set {
                this["ReportStyle_GrandTotalIsBold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_GrandTotalIsItalics {
            get {
                return ((bool)(this["ReportStyle_GrandTotalIsItalics"]));
            }
            set {
                this["ReportStyle_GrandTotalIsItalics"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportStyle_GrandTotalLineAbove {
            get {
                return ((bool)(this["ReportStyle_GrandTotalLineAbove"]));
            }
            set {
                this["ReportStyle_GrandTotalLineAbove"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Single")]
        public string ReportStyle_GrandTotalLineStyle {
            get {
                return ((string)(this["ReportStyle_GrandTotalLineStyle"]));
            }
            set {
                this["ReportStyle_GrandTotalLineStyle"] = value;
            }
        }
    }
}
