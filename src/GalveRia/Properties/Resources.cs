/*
 * Exposes text stored in the embedded resource set named GalveRia.Properties.Resources as static
 * string properties, so callers read dialog titles, button captions, tooltips and messages by a
 * compile-checked name instead of a raw key. Each getter passes a key and the shared
 * resourceCulture to one lazily created ResourceManager, which resolves the text for that culture
 * at the moment of the call. Setting Culture changes the language of every later lookup at once,
 * and leaving it null makes the manager follow the calling thread's current UI culture. Nothing is
 * cached at this level, so each property read performs a fresh lookup.
 */
namespace GalveRia.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        /// <summary>
        /// The one ResourceManager shared by the whole class. It stays null until the
        /// ResourceManager property is first read, and every later getter reuses it, so the
        /// assembly's resources are located once rather than on each lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override shared by all getters. It is null by default, and
        /// ResourceManager.GetString treats a null culture as the current thread's
        /// CurrentUICulture. A non-null value forces that culture for every later lookup on any
        /// thread, because the field is static.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal and empty because every member is static and instances carry
        /// no state. The suppression keeps code analysis from flagging a constructor that nothing
        /// calls.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        /// Public so other code can call GetString or GetObject with keys that have no typed
        /// property. EditorBrowsable Advanced only hides it from ordinary IntelliSense lists and
        /// does not limit access.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals tests for null without going through any overloaded equality
                // operator. The manager is built only on the first read and returned as-is
                // afterwards.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the namespace-qualified name of the embedded
                    // resources in this assembly. If the default namespace or the resource file
                    // name changes and this string does not, lookups find no resource set and
                    // throw MissingManifestResourceException instead of returning text.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalveRia.Properties.Resources", typeof(Resources).Assembly);
                    // The manager is built in a local and only then stored, so the field goes from
                    // null straight to a finished instance.
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Sets the language for all lookups below. For example, after Culture = new
        /// CultureInfo("de-DE") a read searches de-DE, then de, then the neutral resources, and
        /// returns the first entry that holds the key. Setting it back to null returns to the
        /// thread's UI culture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the override only, not the culture actually in effect, so a null result
                // means lookups follow CurrentUICulture.
                return resourceCulture;
            }
            set {
                // No validation and no change notification happen here. Text already read and
                // shown elsewhere keeps its old language, and only later getter calls see the new
                // culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property in this class uses the same pattern: the string literal is the resource
        /// key and matches the property name. GetString compares keys case-sensitively by default,
        /// and a key absent from every culture in the fallback chain yields null rather than an
        /// exception.
        /// </summary>
        public static string AccountingVersionLabelContent {
            get {
                // The culture is read when the getter runs, not when the class loads, so two reads
                // of this property can return different languages if Culture changes between them.
                return ResourceManager.GetString("AccountingVersionLabelContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AddCustomTCField keys hold a dialog title, button captions, field labels and
        /// validation messages as separate entries. Each can be translated on its own, and the TC
        /// spelling in the key must match the resource entry exactly.
        /// </summary>
        public static string AddCustomTCFieldDialogTitle {
            get {
                return ResourceManager.GetString("AddCustomTCFieldDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// An empty-selection message is plain text with no arguments passed here. Any detail added
        /// to it at display time has to be formatted by the caller after the lookup.
        /// </summary>
        public static string AddCustomTCFieldSelectedTextEmptyMessage {
            get {
                return ResourceManager.GetString("AddCustomTCFieldSelectedTextEmptyMessage", resourceCulture);
            }
        }
        
        public static string AddCustomTCFieldViewCancelButtonText {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewCancelButtonText", resourceCulture);
            }
        }
        
        public static string AddCustomTCFieldViewEntryText {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewEntryText", resourceCulture);
            }
        }
        
        public static string AddCustomTCFieldViewInsertButtonText {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewInsertButtonText", resourceCulture);
            }
        }
        
        public static string AddCustomTCFieldViewLevelText {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewLevelText", resourceCulture);
            }
        }
        
        public static string AddCustomTCFieldViewModelCurrentParagraphTextEmptyMessage {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewModelCurrentParagraphTextEmptyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// This class holds no regular expression. The getter returns only the stored message text,
        /// so rewording the entry does not change which input is accepted.
        /// </summary>
        public static string AddCustomTCFieldViewModelCurrentParagraphTextRegexValidationMessage {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewModelCurrentParagraphTextRegexValidationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Toggling behaviour is not controlled here. This returns only the message stored under
        /// the key, for the culture in effect at the call.
        /// </summary>
        public static string AddCustomTCFieldViewModelToggleFieldCodeOffMessage {
            get {
                return ResourceManager.GetString("AddCustomTCFieldViewModelToggleFieldCodeOffMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tooltip description, tooltip title and menu item text for the same action are three
        /// keys. A translation missing one of them returns null for that one while the other two
        /// still resolve.
        /// </summary>
        public static string AddExtensionSecondaryItemButtonTooltipDescription {
            get {
                return ResourceManager.GetString("AddExtensionSecondaryItemButtonTooltipDescription", resourceCulture);
            }
        }
        
        public static string AddExtensionSecondaryItemButtonTooltipTitle {
            get {
                return ResourceManager.GetString("AddExtensionSecondaryItemButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string AddExtensionSecondaryItemMenuItemText {
            get {
                return ResourceManager.GetString("AddExtensionSecondaryItemMenuItemText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AddOrEditTagFootnoteDialogView keys supply the title, OK and Cancel captions and an
        /// error message. Button captions are separate per dialog, so changing the Cancel text here
        /// leaves the other dialogs' Cancel keys untouched.
        /// </summary>
        public static string AddOrEditTagFootnoteDialogViewCancelButtonContent {
            get {
                return ResourceManager.GetString("AddOrEditTagFootnoteDialogViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string AddOrEditTagFootnoteDialogViewFootnoteErrorMessage {
            get {
                return ResourceManager.GetString("AddOrEditTagFootnoteDialogViewFootnoteErrorMessage", resourceCulture);
            }
        }
        
        public static string AddOrEditTagFootnoteDialogViewOkButtonContent {
            get {
                return ResourceManager.GetString("AddOrEditTagFootnoteDialogViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string AddOrEditTagFootnoteDialogViewTitle {
            get {
                return ResourceManager.GetString("AddOrEditTagFootnoteDialogViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three validator messages cover an empty label, a non-unique label and an
        /// uninformative label as distinct keys. The check that decides which one applies is not
        /// made in this class.
        /// </summary>
        public static string AddOrUpdateDefinitionNodeValidatorEmptyLabelErrorMessage {
            get {
                return ResourceManager.GetString("AddOrUpdateDefinitionNodeValidatorEmptyLabelErrorMessage", resourceCulture);
            }
        }
        
        public static string AddOrUpdateDefinitionNodeValidatorNonUniqueLabelErrorMessage {
            get {
                return ResourceManager.GetString("AddOrUpdateDefinitionNodeValidatorNonUniqueLabelErrorMessage", resourceCulture);
            }
        }
        
        public static string AddOrUpdateDefinitionNodeValidatorUninformativeLabelErrorMessage {
            get {
                return ResourceManager.GetString("AddOrUpdateDefinitionNodeValidatorUninformativeLabelErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AddTables group covers a dialog title, four button captions, a group header, a
        /// checkbox with its tooltip, and several busy and confirmation messages, each resolved
        /// independently per call.
        /// </summary>
        public static string AddTablesDialogTitle {
            get {
                return ResourceManager.GetString("AddTablesDialogTitle", resourceCulture);
            }
        }
        
        public static string AddTablesViewAddAllButtonText {
            get {
                return ResourceManager.GetString("AddTablesViewAddAllButtonText", resourceCulture);
            }
        }
        
        public static string AddTablesViewAddButtonText {
            get {
                return ResourceManager.GetString("AddTablesViewAddButtonText", resourceCulture);
            }
        }
        
        public static string AddTablesViewCancelButtonText {
            get {
                return ResourceManager.GetString("AddTablesViewCancelButtonText", resourceCulture);
            }
        }
        
        public static string AddTablesViewGroupBoxHeader {
            get {
                return ResourceManager.GetString("AddTablesViewGroupBoxHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// The checkbox text and its tooltip are separate keys, so a culture can override one and
        /// fall back to the neutral resources for the other.
        /// </summary>
        public static string AddTablesViewInitialiseDataPointsCheckBoxText {
            get {
                return ResourceManager.GetString("AddTablesViewInitialiseDataPointsCheckBoxText", resourceCulture);
            }
        }
        
        public static string AddTablesViewInitialiseDataPointsCheckBoxToolTip {
            get {
                return ResourceManager.GetString("AddTablesViewInitialiseDataPointsCheckBoxToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// There are four busy-message keys: this one, a save message, a save-delete message and an
        /// initial-save message. They are distinct entries, so the wording of each phase can
        /// differ.
        /// </summary>
        public static string AddTablesViewModelBusyMessage {
            get {
                return ResourceManager.GetString("AddTablesViewModelBusyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Caption and message of the same confirmation prompt are stored as a pair of keys. Both
        /// are fetched with the same resourceCulture, so they share a language unless one is
        /// missing from that culture's file.
        /// </summary>
        public static string AddTablesViewModelPromptUserForConfirmationOfTablesChangeCaption {
            get {
                return ResourceManager.GetString("AddTablesViewModelPromptUserForConfirmationOfTablesChangeCaption", resourceCulture);
            }
        }
        
        public static string AddTablesViewModelPromptUserForConfirmationOfTablesChangeMessage {
            get {
                return ResourceManager.GetString("AddTablesViewModelPromptUserForConfirmationOfTablesChangeMessage", resourceCulture);
            }
        }
        
        public static string AddTablesViewModelSaveBusyMessage {
            get {
                return ResourceManager.GetString("AddTablesViewModelSaveBusyMessage", resourceCulture);
            }
        }
        
        public static string AddTablesViewModelSaveDeleteBusyMessage {
            get {
                return ResourceManager.GetString("AddTablesViewModelSaveDeleteBusyMessage", resourceCulture);
            }
        }
        
        public static string AddTablesViewModelSaveInitialBusyMessage {
            get {
                return ResourceManager.GetString("AddTablesViewModelSaveInitialBusyMessage", resourceCulture);
            }
        }
        
        public static string AddTablesViewRemoveButtonText {
            get {
                return ResourceManager.GetString("AddTablesViewRemoveButtonText", resourceCulture);
            }
        }
        
        public static string AddTablesViewSaveButtonText {
            get {
                return ResourceManager.GetString("AddTablesViewSaveButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The AddTagAnchorNameDialogView keys follow the same split as the footnote dialog: button
        /// contents, an error message and descriptive text, each a separate resource entry.
        /// </summary>
        public static string AddTagAnchorNameDialogViewCancelButtonContent {
            get {
                return ResourceManager.GetString("AddTagAnchorNameDialogViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string AddTagAnchorNameDialogViewConfirmButtonContent {
            get {
                return ResourceManager.GetString("AddTagAnchorNameDialogViewConfirmButtonContent", resourceCulture);
            }
        }
        
        public static string AddTagAnchorNameDialogViewTagAnchorNameErrorMessage {
            get {
                return ResourceManager.GetString("AddTagAnchorNameDialogViewTagAnchorNameErrorMessage", resourceCulture);
            }
        }
        
        public static string AddTagAnchorNameDialogViewTextBlockText {
            get {
                return ResourceManager.GetString("AddTagAnchorNameDialogViewTextBlockText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Whatever this entry contains is returned unchanged. The getter adds no filter syntax or
        /// formatting of its own.
        /// </summary>
        public static string AllExcelFilesText {
            get {
                return ResourceManager.GetString("AllExcelFilesText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ApplicationCrashPrompt keys cover the dialog title, email subject and body, recovery
        /// messages and four button captions. Because they are resource lookups, showing them needs
        /// the ResourceManager to load, even while the application is reporting a failure.
        /// </summary>
        public static string ApplicationCrashPromptDialogTitle {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Subject and body are separate keys, so a translation can change one without the other.
        /// Both resolve against the same culture at the moment they are read.
        /// </summary>
        public static string ApplicationCrashPromptEmailBody {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptEmailBody", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptEmailSubject {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptEmailSubject", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptRecoverFileNotOverwriteMessage {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptRecoverFileNotOverwriteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The recovered message and the recovered text are two distinct keys with no link between
        /// them in this class. Which one a caller shows is decided outside this file.
        /// </summary>
        public static string ApplicationCrashPromptViewModelRecoveredMessage {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewModelRecoveredMessage", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptViewModelRecoveredText {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewModelRecoveredText", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptViewOKButtonContent {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewOKButtonContent", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptViewOpenLogLocationButtonContent {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewOpenLogLocationButtonContent", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptViewRecoverUnsavedChangesButtonContent {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewRecoverUnsavedChangesButtonContent", resourceCulture);
            }
        }
        
        public static string ApplicationCrashPromptViewSendBugReportButtonContent {
            get {
                return ResourceManager.GetString("ApplicationCrashPromptViewSendBugReportButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// The short notification text is its own entry, separate from the longer crash prompt
        /// strings above, so it can be shortened without touching them.
        /// </summary>
        public static string ApplicationCrashShortNotificationText {
            get {
                return ResourceManager.GetString("ApplicationCrashShortNotificationText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The all-log-files email subject and body pair is independent of the crash email pair,
        /// even though both are email texts.
        /// </summary>
        public static string ApplicationEmailAllLogFilesBody {
            get {
                return ResourceManager.GetString("ApplicationEmailAllLogFilesBody", resourceCulture);
            }
        }
        
        public static string ApplicationEmailAllLogFilesSubject {
            get {
                return ResourceManager.GetString("ApplicationEmailAllLogFilesSubject", resourceCulture);
            }
        }
        
        /// <summary>
        /// From here the keys share the ApplicationMenuView prefix. The property name is the only
        /// link between a view and its text, so renaming a property without renaming its key and
        /// resource entry leaves the new name without any text to return.
        /// </summary>
        public static string ApplicationMenuViewAddNewSource {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAddNewSource", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAddOrEditFootnote {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAddOrEditFootnote", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAdministrationTab {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAdministrationTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Four related keys, the base label plus Align, Remove and Tooltip variants, are separate
        /// entries. The label and the tooltip can therefore fall back to different cultures if only
        /// some are translated.
        /// </summary>
        public static string ApplicationMenuViewAlignOnDecimals {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAlignOnDecimals", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAlignOnDecimalsAlign {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAlignOnDecimalsAlign", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAlignOnDecimalsRemove {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAlignOnDecimalsRemove", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAlignOnDecimalsTooltip {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAlignOnDecimalsTooltip", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAllRefreshLinks {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAllRefreshLinks", resourceCulture);
            }
        }
        
        /// <summary>
        /// ScreenTip texts come in Description and Title pairs, here for the refresh-links action.
        /// The same pairing repeats for borders, breaks, entities, connections and monetary units
        /// further down.
        /// </summary>
        public static string ApplicationMenuViewAllRefreshLinksScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAllRefreshLinksScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAllRefreshLinksScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAllRefreshLinksScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key supplies the content of the application button itself, kept apart from the
        /// backstage item keys that follow.
        /// </summary>
        public static string ApplicationMenuViewApplicationButtonContentFile {
            get {
                return ResourceManager.GetString("ApplicationMenuViewApplicationButtonContentFile", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentButtonContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentButtonContent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewAutomateCopyHeadersAndFootersFromSegmentScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ApplicationMenuViewBackstage keys name the backstage items: close, create template,
        /// exit, export, help, new, open, options, print, recent, save and save as. Each is a plain
        /// lookup with no arguments.
        /// </summary>
        public static string ApplicationMenuViewBackstageClose {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageClose", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageCreateTemplate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageCreateTemplate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExit {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExit", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExport {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExport", resourceCulture);
            }
        }
        
        /// <summary>
        /// The export sub-items each have their own key, and several exports have Header and
        /// Content pairs. A caller that needs both must read two properties, and each read does its
        /// own lookup.
        /// </summary>
        public static string ApplicationMenuViewBackstageExportBatchProcessCreateXBRLInstanceDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportBatchProcessCreateXBRLInstanceDocument", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportBatchProcessXBRLDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportBatchProcessXBRLDocument", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportCreateXBRLInstanceDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportCreateXBRLInstanceDocument", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportFileAs {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportFileAs", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportPDF {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportPDF", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportPDFDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportPDFDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportSaveFileAsAWordDocumentLabel {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportSaveFileAsAWordDocumentLabel", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToEsefContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToEsefContent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToEsefHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToEsefHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToInlineXbrlContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToInlineXbrlContent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToInlineXbrlHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToInlineXbrlHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToXHtmlContent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToXHtmlContent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportToXHtmlHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportToXHtmlHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportWordDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportWordDocument", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageExportXBRLDocument {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageExportXBRLDocument", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelp {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// The HelpAbout keys return stored label text only. No build number, expiry date, seat
        /// count, user name or contact detail is computed in this class, so any such figure shown
        /// beside a label comes from other code.
        /// </summary>
        public static string ApplicationMenuViewBackstageHelpAboutGalveRia {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRia", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaBuildVersion {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaBuildVersion", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaLicensePeriodExpiryDate {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaLicensePeriodExpiryDate", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaLicenseType {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaLicenseType", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaLocalLicensingContactEmail {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaLocalLicensingContactEmail", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaLocalLicensingContactName {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaLocalLicensingContactName", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaName {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaName", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaNoOfLicensedSeats {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaNoOfLicensedSeats", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaPackageType {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaPackageType", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpAboutGalveRiaUsername {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpAboutGalveRiaUsername", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpChangeLicenseButton {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpChangeLicenseButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// The eight documentation keys are combinations of plain or Detailed, with or without DPM,
        /// and QuickStartGuide or UserGuide (2 × 2 × 2 = 8). Each combination is its own entry, so
        /// adding a new guide needs both a new property and a new resource key.
        /// </summary>
        public static string ApplicationMenuViewBackstageHelpDocumentation {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentation", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDetailedDPMQuickStartGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDetailedDPMQuickStartGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDetailedDPMUserGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDetailedDPMUserGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDetailedQuickStartGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDetailedQuickStartGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDetailedUserGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDetailedUserGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDPMQuickStartGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDPMQuickStartGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationDPMUserGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationDPMUserGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationQuickStartGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationQuickStartGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpDocumentationUserGuide {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpDocumentationUserGuide", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpEmail {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpEmail", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys with a Value suffix sit beside their label keys: Email and EmailValue, Name and
        /// NameValue, Portal and PortalValue, TelNo and TelNoValue. Both halves live in the
        /// resource file, so changing either means editing resources, not code.
        /// </summary>
        public static string ApplicationMenuViewBackstageHelpEmailValue {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpEmailValue", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpName {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpName", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpNameValue {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpNameValue", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpPortal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpPortal", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpPortalValue {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpPortalValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// The primary support contact heading is a separate key from the secondary one below. The
        /// two can differ per culture.
        /// </summary>
        public static string ApplicationMenuViewBackstageHelpPrimarySupportContact {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpPrimarySupportContact", resourceCulture);
            }
        }
        
        /// <summary>
        /// The secondary contact keys, Email, Name, Portal, SupportContact and TelNo, have no
        /// Value-suffixed counterparts in this class, unlike the primary set above.
        /// </summary>
        public static string ApplicationMenuViewBackstageHelpSecondaryEmail {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSecondaryEmail", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpSecondaryName {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSecondaryName", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpSecondaryPortal {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSecondaryPortal", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpSecondarySupportContact {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSecondarySupportContact", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpSecondaryTelNo {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSecondaryTelNo", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpSupport {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpSupport", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpTelNo {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpTelNo", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageHelpTelNoValue {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageHelpTelNoValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// This label and the available-templates heading are two keys, so the backstage New page
        /// title and its list heading can be translated separately.
        /// </summary>
        public static string ApplicationMenuViewBackstageNew {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageNew", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageNewAvailableTemplates {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageNewAvailableTemplates", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageOpen {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageOpen", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageOptions {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageOptions", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstagePrint {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstagePrint", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstagePrintPreview {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstagePrintPreview", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageRecent {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageRecent", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageSave {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageSave", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBackstageSaveAs {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBackstageSaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key returns only label text. No balance is calculated or checked in this class.
        /// </summary>
        public static string ApplicationMenuViewBalanceIndicatorLabel {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBalanceIndicatorLabel", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBibliographyText {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBibliographyText", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBordersScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBordersScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBordersScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBordersScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBreaksScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBreaksScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewBreaksScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewBreaksScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewCloseHeader {
            get {
                return ResourceManager.GetString("ApplicationMenuViewCloseHeader", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewCopyMappingsToSheets {
            get {
                return ResourceManager.GetString("ApplicationMenuViewCopyMappingsToSheets", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ApplicationMenuViewData keys start a group for calculations, connections, entities,
        /// master data and monetary units. Most of the groups shown here also have Description and
        /// Title screen tip entries.
        /// </summary>
        public static string ApplicationMenuViewData {
            get {
                return ResourceManager.GetString("ApplicationMenuViewData", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataCalculations {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataCalculations", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataConnections {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataConnections", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataEntities {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataEntities", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataEntitiesScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataEntitiesScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataEntitiesScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataEntitiesScreenTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The manage-connections label and its two screen tip strings are three lookups against
        /// the same culture. A missing translation for any one falls back through the culture chain
        /// to the neutral resources on its own.
        /// </summary>
        public static string ApplicationMenuViewDataManageConnections {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataManageConnections", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataManageConnectionsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataManageConnectionsScreenTipDescription", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataManageConnectionsScreenTipTitle {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataManageConnectionsScreenTipTitle", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataMasterData {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataMasterData", resourceCulture);
            }
        }
        
        public static string ApplicationMenuViewDataMonetaryUnits {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataMonetaryUnits", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every getter here, a key found in no culture of the chain returns null, so a
        /// caller that concatenates or measures this value must allow for null.
        /// </summary>
        public static string ApplicationMenuViewDataMonetaryUnitsScreenTipDescription {
            get {
                return ResourceManager.GetString("ApplicationMenuViewDataMonetaryUnitsScreenTipDescription", resourceCulture);
            }
        }
    }
}
