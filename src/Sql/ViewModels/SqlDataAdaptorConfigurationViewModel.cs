/*
 * Configures a data object to take its value from a SQL connection. When a connection is selected,
 * the factory converts it into a SQL connection. If its status is Pass, the value at the anchor is
 * fetched, normalised and validated, and the result is shown as the fetched value. Saving stores
 * the connection id in the object's configuration and records the last read value. If the value is
 * valid and differs, it replaces the object's value and resets its rounding adjustment. Each
 * property change also triggers validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using FluentValidation;
using Prism.Logging;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using Sql.Properties;
using Sql.Services;

namespace Sql.ViewModels
{
    public sealed class SqlDataAdaptorConfigurationViewModel
        : BaseSingleAdaptorConfigurationViewModel
    {
        private readonly ISqlDataConnectionFactory _sqlDataConnectionFactory;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// SQL form of SelectedConnection, rebuilt on every selection change and used to read cell
        /// data.
        /// </summary>
        private Models.SqlDataConnection _connectionToPass;
        protected override string ConnectionType => typeof(SqlConnectionProvider).AssemblyQualifiedName;
        public override string Title { get; } = Resources.SqlDataAdaptorConfigurationTitle;

        public SqlDataAdaptorConfigurationViewModel(
            IDocumentEditorState documentEditorState,
            IDataService dataService,
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            ISqlDataConnectionFactory sqlDataConnectionFactory,
            ILoggerFacade logger)
            : base(documentEditorState, dataService, validationService, currentDocumentService)
        {
            _sqlDataConnectionFactory = sqlDataConnectionFactory;
            _logger = logger;
        }

        protected override string GetAdaptorType()
        {
            return typeof(Models.SqlDataAdaptor).FullName;
        }

        public override bool CanShowDialog()
        {
            return true;
        }

        public override string GetNoSingleEditAvailableMessage()
        {
            return Resources.SqlConnectionIsNotAvailable;
        }

        public override string DataObjectLabel
        {
            get
            {
                // Anchors whose name starts with "Position " get the plain data-object label; all
                // others get the name label.
                return AnchorName.StartsWith("Position ")
                    ? Resources.SqlDataAdaptorConfigurationDataObjectLabel
                    : Resources.SqlDataAdaptorConfigurationDataObjectNameLabel;
            }
        }

        protected override void ExecuteSaveCommand(object parameter)
        {
            AssignConfiguration();
            // For DPM documents with an enumeration type the enum label is recorded as the last
            // read value; otherwise it is the raw fetched value.
            DataObject.AdaptorLastReadValue = Document.IsDPMDocument && HasEnumDataType() ? DataAdaptorFetchedEnumValue : DataAdaptorFetchedValue;
            // The object's value is replaced only when the fetched value passed validation and
            // differs from it, and the rounding adjustment is then reset to 0.
            if (IsDataAdaptorFetchedValueValid && DataObject.Value != DataAdaptorFetchedValue)
            {
                DataObject.Value = DataAdaptorFetchedValue;
                DataObject.RoundingAdjustment = 0;
            }
            RaiseRequestClose(true);
        }

        private void AssignConfiguration()
        {
            // With no connection selected, an empty string is stored as the connection id.
            DataObject.Configuration["ConnectionId"] = SelectedConnection?.UniqueId ?? string.Empty;
        }

        /// <summary>
        /// No per-column errors come from this indexer; errors come from the validator returned by
        /// GetValidator.
        /// </summary>
        public override string this[string columnName] => null;

        protected override IValidator GetValidator()
        {
            return new SqlDataAdaptorConfigurationViewModelValidator();
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedConnection):
                    // The fetch runs again on every selection change, so the fetched value always
                    // belongs to the current connection.
                    _connectionToPass = _sqlDataConnectionFactory.FromGenericConnection(SelectedConnection);
                    SetConnection();
                    break;
                case nameof(DataObject):
                    // A newly set data object with no connection gets the first available one.
                    // That assignment raises a SelectedConnection change, which then fetches the
                    // value.
                    if (SelectedConnection == null)
                    {
                        SelectedConnection = Connections.FirstOrDefault();
                    }
                    break;
            }

            // Validation runs for every property name, including ones no rule covers, before
            // listeners are notified.
            ValidateAsync(e.PropertyName);
            base.OnPropertyChanged(e);
        }

        private void SetConnection()
        {
            // Reset first, so a failed fetch or a connection whose status is not Pass leaves an
            // empty, invalid value.
            DataAdaptorFetchedValue = string.Empty;
            IsDataAdaptorFetchedValueValid = false;
            try
            {
                // Other statuses fetch nothing and leave IsConnectionValid as it was.
                if (SelectedConnection.Status == Common.Enums.DataAdaptorStatus.Pass)
                {
                    // Only the anchor's cell is requested, and Single requires exactly one result
                    // back.
                    var cellsData = _connectionToPass.GetCellsData(new[] { AnchorId });
                    // A result that does not match marks both the connection and the value invalid
                    // and stops before any value is set.
                    if (!cellsData.Single().Match(out var result))
                    {
                        IsConnectionValid = false;
                        IsDataAdaptorFetchedValueValid = false;
                        return;
                    }
                    // For example, an empty result for a numeric cell outside a DPM document
                    // becomes "0"; DPM documents keep the empty string.
                    if (!Document.IsDPMDocument && DataType == Data.Enums.DataType.Numeric && string.IsNullOrEmpty(result))
                    {
                        // Assume that empty string without Enumeration data type equals 0.
                        result = "0";
                    }
                    // For example, a DPM enum cell returning " Yes " is trimmed and matched by
                    // label or value. A match shows the label and stores the member's value, and
                    // no match keeps the raw text for both.
                    if (Document.IsDPMDocument && HasEnumDataType())
                    {
                        var enumMember = GetEnumMember(result);
                        if (enumMember?.Value != null)
                        {
                            DataAdaptorFetchedEnumValue = enumMember.Label;
                            DataAdaptorFetchedValue = enumMember.Value;
                        }
                        else
                        {
                            DataAdaptorFetchedEnumValue = result;
                            DataAdaptorFetchedValue = result;
                        }
                    }
                    else
                    {
                        DataAdaptorFetchedValue = result;
                    }
                    ValidateResult();
                    // Only a value that passed validation is recorded as the object's last read
                    // value.
                    if (IsDataAdaptorFetchedValueValid)
                    {
                        DataObject.AdaptorLastReadValue = DataAdaptorFetchedValue;
                    }
                    IsConnectionValid = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception clears the value, marks the connection and value invalid, and is
                // logged instead of being rethrown.
                IsConnectionValid = false;
                IsDataAdaptorFetchedValueValid = false;
                DataAdaptorFetchedValue = string.Empty;
                _logger.Error($"Error occurred when setting the SQL connection: {ex}");
            }
        }

        private bool HasEnumDataType() => DataType == Data.Enums.DataType.Enumeration;

        private void ValidateResult()
        {
            // An empty string item is rejected without calling the validation service.
            if (DataObject.Type == "xbrli:stringItemType" && string.IsNullOrEmpty(DataAdaptorFetchedValueFormatted))
            {
                IsDataAdaptorFetchedValueValid = false;
            }
            else
            {
                // Enumerations validate the raw fetched value, and other types validate the
                // formatted one.
                var valueToValidate = HasEnumDataType() ? DataAdaptorFetchedValue : DataAdaptorFetchedValueFormatted;
                var validationResult = ValidationService.ValidateValue(Document.FormatCulture, valueToValidate, DataObject.Type, ElementName, TaxonomyId, Document.IsDPMDocument);
                IsDataAdaptorFetchedValueValid = validationResult.IsValid;
            }
            // Raised so the view and the validator's rule on the formatted value pick up the new
            // validity.
            OnPropertyChanged(nameof(DataAdaptorFetchedValueFormatted));
        }

        private TaxonomyData.EnumMember GetEnumMember(string fetchedEnumValue)
        {
            // A null data object or an empty fetched value returns EnumMember.Empty without a
            // lookup.
            if (DataObject == null || string.IsNullOrEmpty(fetchedEnumValue))
            {
                return TaxonomyData.EnumMember.Empty;
            }

            var enumMembers = ValidationService.GetEnumerationMembers(DataObject.Type, TaxonomyId, ElementName, Document.IsDPMDocument);
            var trimmedFetchedValue = fetchedEnumValue.Trim();

            // Returns null when nothing matches, which the caller handles by keeping the raw
            // value.
            return enumMembers.FirstOrDefault(m => m.Label == trimmedFetchedValue || m.Value == trimmedFetchedValue);
        }
    }
}
