/*
 * Shared base for Excel single-adaptor configuration view models; it ties the connection type to
 * the Excel provider's assembly-qualified name and always allows the dialog. Setting Workbook
 * stores the new value, then passes the previous workbook to OnWorkbookChanged so subclasses can
 * react, and only then raises the property change.
 */
using DataAdaptors.Common.BaseClasses;
using FlexCel.XlsAdapter;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using EnsureThat;

namespace Excel
{
    public abstract class ExcelSingleDataAdaptorConfigurationViewModel : BaseSingleAdaptorConfigurationViewModel
    {
        private XlsFile _workbook;

        protected ExcelSingleDataAdaptorConfigurationViewModel(IExcelDataConnectionFactory excelDataConnectionFactory, IDocumentEditorState documentEditorState,
            IDataService dataService, IValidationService validationService, ICurrentDocumentService currentDocumentService) 
            : base(documentEditorState, dataService, validationService, currentDocumentService)
        {
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory)).IsNotNull();
        }

        protected override string ConnectionType
        {
            get { return typeof(ExcelConnectionProvider).AssemblyQualifiedName; }
        }

        public override bool CanShowDialog()
        {
            return true;
        }

        /// <summary>
        /// Returns an empty message, which fits with CanShowDialog always returning true.
        /// </summary>
        public override string GetNoSingleEditAvailableMessage()
        {
            return string.Empty;
        }

        public XlsFile Workbook
        {
            get { return _workbook; }
            set
            {
                var oldValue = _workbook;
                _workbook = value;
                // The hook runs before the change notification, so listeners see Workbook only
                // after subclasses have handled the switch.
                OnWorkbookChanged(oldValue);
                OnPropertyChanged(nameof(Workbook));
            }
        }

        protected virtual void OnWorkbookChanged(XlsFile oldWorkbook)
        {
        }
    }
}
