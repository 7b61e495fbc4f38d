/*
 * Holds the export dialog's settings: which tables and scale to use, whether to produce a
 * protected report or an import template, and the connection name to create. Report mode and
 * import-template mode exclude each other through their setters. Toggling the template or
 * auto-connect flag revalidates the connection name, because the injected validator checks it only
 * when both flags are on. Confirm is enabled while at least one table is selected and there are no
 * validation errors; confirming sets IsConfirmed and then raises RequestClose for the hosting
 * dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EnsureThat;
using FluentValidation;
using JetBrains.Annotations;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using GalveRia.Properties;
using Tagging.Contracts.Scales;

namespace GalveRia.ExportToExcelDialog
{
    internal sealed class ExportToExcelViewModel : ValidatableViewModel
    {
        private readonly ExportToExcelViewModelValidator _exportToExcelViewModelValidator;
        private bool _isReport = true;
        private bool _isProtectedReport = true;
        private string _password = string.Empty;
        private bool _isCreateImportTemplate;
        private bool _isAutoConnectAndLink = true;
        private string _connectionName;
        private IScale _selectedScale;

        public ExportToExcelViewModel(
            ExportToExcelViewModelValidator exportToExcelViewModelValidator,
            ITablesDocumentEditor tablesDocumentEditor,
            IDataObjectScalesService dataObjectScalesService
        )
        {
            Ensure.That(exportToExcelViewModelValidator, nameof(exportToExcelViewModelValidator)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();

            _exportToExcelViewModelValidator = exportToExcelViewModelValidator;

            ConfirmCommand = new DelegateCommand(DoConfirm, CanConfirm);

            AvailableTables = new ObservableCollection<TableItemViewModel>();

            // Each table item starts selected, so every table of the document is exported unless
            // the user clears it.
            AvailableTables.AddRange(tablesDocumentEditor.Tables.Select(t => new TableItemViewModel(t)));

            // AvailableScales is filled by its field initializer before this body runs. Scales
            // equal in value to Scale.Hundredths are dropped, and First throws if nothing remains,
            // so the service must return at least one other scale.
            AvailableScales.AddRange(dataObjectScalesService.GetSourceDataScales().Where(x => x.Value != Scale.Hundredths.Value));

            SelectedScale = AvailableScales.First();
        }

        public ObservableCollection<TableItemViewModel> AvailableTables { get; }

        public ObservableCollection<IScale> AvailableScales { get; } = new ObservableCollection<IScale>();

        public bool IsReport
        {
            get => _isReport;
            set
            {
                _isReport = value;
                OnPropertyChanged();
                // Title and SettingsTitle are computed from IsReport, so their change
                // notifications are raised here alongside ConnectionName.
                OnPropertyChanged(nameof(ConnectionName));
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(SettingsTitle));

                // Turning report mode on clears the template flag. Turning it off leaves the
                // template flag as it is, so both can be false.
                if (value)
                {
                    IsCreateImportTemplate = false;
                }
            }
        }

        public bool IsProtectedReport
        {
            get => _isProtectedReport;
            set
            {
                _isProtectedReport = value;
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged();
            }
        }

        public bool IsCreateImportTemplate
        {
            get => _isCreateImportTemplate;
            set
            {
                if (!SetValue(ref _isCreateImportTemplate, value))
                {
                    return;
                }

                // The validator's connection-name rule applies only while this flag and
                // IsAutoConnectAndLink are both true, so a change here may add or remove that
                // error.
                ValidateAsync(nameof(ConnectionName));

                if (IsCreateImportTemplate)
                {
                    // Setting IsReport to false does not set this flag back, so the two setters do
                    // not call each other in a loop.
                    IsReport = false;
                }
            }
        }

        public bool IsAutoConnectAndLink
        {
            get => _isAutoConnectAndLink;
            set
            {
                if (!SetValue(ref _isAutoConnectAndLink, value))
                {
                    return;
                }

                ValidateAsync(nameof(ConnectionName));
            }
        }

        public string ConnectionName
        {
            get => _connectionName;
            set => SetAndValidateValue(ref _connectionName, value);
        }

        public IScale SelectedScale
        {
            get => _selectedScale;
            set => SetAndValidateValue(ref _selectedScale, value);
        }

        public string Title => IsReport ? Resources.ExportToExcelDialogTitle : Resources.CreateImportTemplateDialogTitle;

        public string SettingsTitle => IsReport
            ? Resources.ExportToExcelViewOptionsGroupBoxHeader
            : Resources.ExportToExcelViewConnectGroupBoxHeader;

        public bool IsConfirmed { get; set; }

        public ICommand ConfirmCommand { get; }

        [UsedImplicitly]
        public event EventHandler<EventArgs> RequestClose;

        private void DoConfirm(object parameter)
        {
            // IsConfirmed is set before the event is raised, so the dialog's owner can read it
            // once the window has closed.
            IsConfirmed = true;
            RequestClose.Raise(this, new EventArgs());
        }

        private bool CanConfirm(object parameter) => AvailableTables.Any(t => t.IsSelected) && !HasErrors;

        protected override IValidator GetValidator() => _exportToExcelViewModelValidator;
    }
}
