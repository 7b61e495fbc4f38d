using System;
using System.Windows;
using System.Windows.Input;
using EnsureThat;
using Common.DevExpressExtensions;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.DocumentTables;
using DevExpress.XtraRichEdit.API.Native;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.Properties;

namespace GalveRia.AutoFitPrompt
{

    /// <summary>
    /// Encapsulates functionality and state relating to the table autofit dialog.
    /// </summary>
    public sealed class AutoFitPromptViewModel : ViewModel
    {
        #region  Fields.... 
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITableConfigurationService _tableConfigurationService;

        private bool _shouldSetFixedWidthForDescriptionColumn;
        private float _dataObjectColumnWidth;
        private bool _shouldIndentTable;

        /// <summary>
        /// The description column width starts at 6 and is only applied when
        /// ShouldSetFixedWidthForDescriptionColumn is set; the Notes column is assumed present
        /// until the user says otherwise.
        /// </summary>
        private float _descriptionColumnWidth = 6f;
        private bool _hasNoteColumn = true;
        #endregion


        #region Constructor... 
        /// <summary>
        /// Constructs a new <see cref="AutoFitPromptViewModel"/> for the specified <paramref name="currentDocumentService"/>.
        /// </summary>
        /// <param name="currentDocumentService">The current document service.</param>
        /// <param name="tableConfigurationService">The table configuration service.</param>
        public AutoFitPromptViewModel(ICurrentDocumentService currentDocumentService, ITableConfigurationService tableConfigurationService)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(tableConfigurationService, "tableConfigurationService").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _tableConfigurationService = tableConfigurationService;


            // The width comes from the document's own table settings when it has them, and falls
            // back to the application-wide report style default when TableSettings is null, so a
            // document without settings still opens the dialog with a usable value.
            DataObjectColumnWidth = (float)(_currentDocumentService.CurrentDocument.TableSettings?.NumericColumnWidthInCm ?? Settings.Default.ReportStyle_NumericColumnWidthInCm);
            
            AutoFitTable = new DelegateCommand(DoAutoFitTable);
            
        }

        #endregion 

        #region  Events... 

        /// <summary>
        /// Occurs when this view model requests to be closed.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose; 

        #endregion 

        #region  Properties... 

        /// <summary>
        /// Gets or sets a value indicating whether the description column should have a fixed width.
        /// </summary>
        public bool ShouldSetFixedWidthForDescriptionColumn
        {
            get
            {
                return _shouldSetFixedWidthForDescriptionColumn;
            }

            set
            {
                SetValue(ref _shouldSetFixedWidthForDescriptionColumn, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the Description column
        /// </summary>
        public float DescriptionColumnWidth
        {
            get
            {
                return _descriptionColumnWidth;
            }
            set
            {
                SetValue(ref _descriptionColumnWidth, value);
            }
        }
        /// <summary>
        /// Gets or sets the width of the Dataset Result column
        /// </summary>
        public float DataObjectColumnWidth
        {
            get
            {
                return _dataObjectColumnWidth;
            }
            set
            {
                SetValue(ref _dataObjectColumnWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the table has a Notes column
        /// </summary>
        public bool HasNoteColumn
        {
            get
            {
                return _hasNoteColumn;
            }
            set
            {
                SetValue(ref _hasNoteColumn, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selected table should be indented by the standard amount.
        /// </summary>
        public bool ShouldIndentTable
        {
            get
            {
                return _shouldIndentTable;
            }

            set
            {
                SetValue(ref _shouldIndentTable, value);
            }
        }

        /// <summary>
        /// Gets a command which autofits the selected table.
        /// </summary>
        public ICommand AutoFitTable { get; } 
        #endregion

        #region  Methods... 
        /// <summary>
        /// Applies the chosen widths, indent and Notes setting to the table that holds the
        /// selection start, then closes the dialog. The selection must lie inside a table, or
        /// GetTableCell yields nothing to configure.
        /// </summary>
        private void DoAutoFitTable(object parameter)
        {
            var doc = _currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
            // The selection can run backwards, so the smaller of Start and End is taken to find
            // the table the selection begins in.
            var start = (doc.Selection.Start < doc.Selection.End) ? doc.Selection.Start : doc.Selection.End;

            doc.UpdateCurrentSubDocument(
                sd =>
                {
                    
                    // The table is looked up inside the sub-document callback so the position is
                    // resolved against the same sub-document that is then edited.
                    var table = sd.Tables.GetTableCell(start).Table;

                    // Both update scopes are opened before the configuration is applied and closed
                    // in reverse order, so the layout is recalculated once rather than after every
                    // column change.
                    sd.BeginUpdate();
                    table.BeginUpdate();

                    // The configuration is built when the command runs, so it carries whatever the
                    // user has entered in the dialog at that moment.
                    var tableConfiguration = new TableConfiguration(_currentDocumentService.CurrentDocument.TableSettings, ShouldIndentTable, HasNoteColumn, ShouldSetFixedWidthForDescriptionColumn, DescriptionColumnWidth, DataObjectColumnWidth);

                    _tableConfigurationService.ApplyConfiguration(doc, table, tableConfiguration);

                    table.EndUpdate();
                    sd.EndUpdate();
                });

            // Closing is requested only after the sub-document update returns, so the edit is
            // finished before the view goes away.
            RequestClose.Raise(this, new EventArgs());
        } 
        #endregion 
    }
}
