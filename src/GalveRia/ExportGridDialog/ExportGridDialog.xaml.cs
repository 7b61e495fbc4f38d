/*
 * A dialog and its view model that let the user choose a grid export format. The dialog requires a
 * view model, listens weakly to its RequestClose event, sets DialogResult from the event and
 * closes. The Export command first closes the dialog with true. It then turns the command
 * parameter into an export format and publishes a RadGridViewExportEvent carrying ExportSource, so
 * the export itself is done by whatever subscribes to that event. Cancel closes the dialog with
 * false. ExportSource has to be set by the caller before Export runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.Enums;
using Common.Events;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Prism.Events;
using System.Collections.Generic;
using Data;
using System.Collections.ObjectModel;
using Common;
using System.Windows.Input;
using Unity;

namespace GalveRia.ExportGridDialog
{
    /// <summary>
    /// Export a RadGridView as:
    ///	 -	a csv, 
    ///	 -	html, 
    ///	 -	a doc (Word), or 
    ///	 -	an Excel document
    /// 
    /// The desired output format	is taken as a parameter on the command.
    /// </summary>
    public partial class ExportGridDialog
    {
        /// <summary>
        /// Registered as a dependency property so that XAML bindings can reach the view model
        /// through the dialog.
        /// </summary>
        public static readonly DependencyProperty ExportGridViewModelProperty = DependencyProperty.Register("ExportGridViewModel", typeof(ExportGridViewModel), typeof(ExportGridDialog));
        public ExportGridViewModel ExportGridViewModel
        {
            get { return (ExportGridViewModel)GetValue(ExportGridViewModelProperty); }
            set { SetValue(ExportGridViewModelProperty, value); }
        }

        public ExportGridDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// this() runs InitializeComponent before the view model is assigned. A null view model
        /// throws.
        /// </summary>
        public ExportGridDialog(ExportGridViewModel exportGridViewModel)
            : this()
        {
            Ensure.That(exportGridViewModel, "exportGridViewModel").IsNotNull();
            this.ExportGridViewModel = exportGridViewModel;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The weak subscription means the view model's event does not keep the dialog alive.
            WeakEventManager<ExportGridViewModel, RequestCloseEventArgs>.AddHandler(this.ExportGridViewModel, "RequestClose", ExportGridViewModel_RequestClose);
        }

        internal void ExportGridViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult requires the window to have been shown with ShowDialog, or WPF
            // throws.
            this.DialogResult = e.Value;
            this.Close();
        }
    }

    public class ExportGridViewModel: ViewModel
    {
        #region Data

        /// <summary>
        /// Both arguments must be non-null. Only the event aggregator is kept.
        /// </summary>
        public ExportGridViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();

            _eventAggregator = eventAggregator;
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            this.ExportCommand = new DelegateCommand(this.ExecuteExportCommand, CanExecuteExportCommand);
            this.CancelCommand = new DelegateCommand(this.ExecuteCancelCommand, CanExecuteCancelCommand);
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public IList<GridViewExportFormat> ExportFormats
        {
            // A new list of every enum value is built on each read.
            get { return EnumHelper.AsList<GridViewExportFormat>(); }
        }

        private GridViewExportFormat _exportFormat;
        public GridViewExportFormat ExportFormat
        {
            get{ return _exportFormat; }
            set
            {
                _exportFormat = value;
                OnPropertyChanged("ExportFormat");
            }
        }

        public ObservableCollection<GridViewExportFormat> Formats { get; set; }
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Passed unchanged into the published payload.
        /// </summary>
        public GridViewExportSource ExportSource { get; set; }

        public ICommand ExportCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Operations
        private static bool CanExecuteExportCommand(object parameter)
        {
            return true;
        }

        private void ExecuteExportCommand(object parameter)
        {
            // The dialog closes before the event is published, so subscribers run after it has
            // gone. The parameter must be non-null, because ToString is called on it. For example,
            // a parameter of "doc" gives the Html format, the extension "doc" and the description
            // of doc.
            OnRequestClose(true);
            GridViewExportFormat exportFormat = EnumHelper.ToEnum<GridViewExportFormat>(parameter.ToString());
            // The enum name is passed as the extension, so xlsx gives "xlsx", and its description
            // is passed for display.
            RaiseRadGridViewExportEvent(GetConvertedExportFormat(exportFormat), exportFormat.ToString(), EnumHelper.GetDescription(exportFormat));
        }

        private static bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCancelCommand(object parameter)
        {
            OnRequestClose(false);
        }

        /// <summary>
        /// Maps one-to-one by name, but for doc: the grid is written as HTML under the .doc
        /// extension, which Word opens. A GridViewExportFormat value not listed here throws, so a
        /// new format needs a case here.
        /// </summary>
        private static ExportFormat GetConvertedExportFormat(GridViewExportFormat exportFormat)
        {
            switch (exportFormat)
            {
                case GridViewExportFormat.csv:
                    return Common.Enums.ExportFormat.Csv;
                case GridViewExportFormat.Html:
                    return Common.Enums.ExportFormat.Html;
                case GridViewExportFormat.doc:
                    return Common.Enums.ExportFormat.Html;
                case GridViewExportFormat.Xls:
                    return Common.Enums.ExportFormat.Xls;
                case GridViewExportFormat.xlsx:
                    return Common.Enums.ExportFormat.Xlsx;
                case GridViewExportFormat.pdf:
                    return Common.Enums.ExportFormat.Pdf;
                case GridViewExportFormat.xml:
                    // xml is exported as ExcelML, while the extension passed along stays "xml".
                    return Common.Enums.ExportFormat.ExcelML;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Export format {0} is not supported", exportFormat));
            }
        }

        private void RaiseRadGridViewExportEvent(ExportFormat exportFormat, string extension, string description)
        {
            // A new payload is built for each export, carrying the source grid, the converted
            // format, the extension and the description.
            var eventPayload = new RadGridViewExportEventArgs(ExportSource, exportFormat, extension, description);
            _eventAggregator.GetEvent<RadGridViewExportEvent>().Publish(eventPayload);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// true means the export was chosen, false means the dialog was cancelled.
        /// </summary>
        private void OnRequestClose(bool value)
        {
            RequestClose.Raise(this,
                new RequestCloseEventArgs()
                {
                    Value = value
                });
        }
        #endregion
    }
}
