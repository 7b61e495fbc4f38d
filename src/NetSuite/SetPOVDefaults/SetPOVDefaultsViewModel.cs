/*
 * Backs a dialog that picks a classification, department and location default for a NetSuite
 * connection. The constructor loads each dimension's member tree from the connection and
 * preselects one member per dimension. The three selected-item properties then hold the user's
 * choice. GetItem maps a point of view to its selection. CanConfirm requires a selection for every
 * point of view in NetSuitePov.AllConnectionDefaults, and GetLabel and GetPath read the selections
 * back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Extensions;
using Common.Interaction;
using EnsureThat;
using log4net;
using NetSuite.Data;
using NetSuite.DataConnections;
using NetSuite.Helpers;
using NetSuite.Properties;
using Services.Application.Contracts.MessageService;

namespace NetSuite.SetPOVDefaults
{
    /// <summary>
    /// Backs the dialog that sets a new connection's point-of-view defaults: loads the
    /// classification, department and location members of the connection, preselects the saved
    /// defaults (or the first member) and hands back the chosen label and path of each.
    /// </summary>
    public class SetPOVDefaultsViewModel : ConfirmationDialogViewModelBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SetPOVDefaultsViewModel));
        private readonly IMessageService _messageService;
        private readonly NetSuiteDataConnection _connection;
        private CustomNetSuiteMetadataCacheItem _selectedClassificationItem;
        private CustomNetSuiteMetadataCacheItem _selectedDepartmentItem;
        private CustomNetSuiteMetadataCacheItem _selectedLocationItem;

        public SetPOVDefaultsViewModel(IMessageService messageService, NetSuiteDataConnection connection)
        {
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(connection, nameof(connection)).IsNotNull();
            _messageService = messageService;
            _connection = connection;
            // Loading in the constructor means the members are already listed when the dialog
            // binds; when one load throws, the dimensions after it stay empty and unselected, so
            // CanConfirm returns false.
            LoadInformation();
        }

        /// <summary>
        /// The collections hold plain objects, which is why LoadItems filters them with OfType when
        /// it picks a fallback member.
        /// </summary>
        public ObservableCollection<object> ClassificationItemsCollection { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> DepartmentItemsCollection { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> LocationItemsCollection { get; } = new ObservableCollection<object>();

        public CustomNetSuiteMetadataCacheItem SelectedClassificationItem
        {
            get => _selectedClassificationItem;
            set => SetValue(ref _selectedClassificationItem, value);
        }

        public CustomNetSuiteMetadataCacheItem SelectedDepartmentItem
        {
            get => _selectedDepartmentItem;
            set => SetValue(ref _selectedDepartmentItem, value);
        }

        public CustomNetSuiteMetadataCacheItem SelectedLocationItem
        {
            get => _selectedLocationItem;
            set => SetValue(ref _selectedLocationItem, value);
        }

        /// <summary>
        /// The null-conditional chain gives an empty string when nothing is selected or the
        /// selected member has no cache item or label.
        /// </summary>
        public string GetLabel(NetSuiteConnectionDefaultPov pov) => GetItem(pov)?.MetadataCacheItem?.Label ?? string.Empty;

        public string GetPath(NetSuiteConnectionDefaultPov pov) => GetItem(pov)?.Path ?? string.Empty;

        /// <summary>
        /// Confirm needs a member for each of the three defaults.
        /// </summary>
        protected override bool CanConfirm() =>
            NetSuitePov.AllConnectionDefaults.All(pov => GetItem(pov) != null);

        /// <summary>
        /// Location and Classification are matched explicitly; any other point of view falls to
        /// the department, as in NetSuitePovDefaults.
        /// </summary>
        private CustomNetSuiteMetadataCacheItem GetItem(NetSuitePov pov)
        {
            if (pov == NetSuitePov.Location)
                return SelectedLocationItem;

            if (pov == NetSuitePov.Classification)
                return SelectedClassificationItem;

            return SelectedDepartmentItem;
        }

        /// <summary>
        /// The first failure stops the loading; it is logged and shown.
        /// </summary>
        private void LoadInformation()
        {
            try
            {
                // The order matters: department loads only if classification succeeded, and
                // location only if both earlier loads succeeded.
                SelectedClassificationItem = LoadItems(ClassificationItemsCollection, NetSuitePov.Classification);
                SelectedDepartmentItem = LoadItems(DepartmentItemsCollection, NetSuitePov.Department);
                SelectedLocationItem = LoadItems(LocationItemsCollection, NetSuitePov.Location);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _messageService.ShowError(Resources.SetPOVDefaultsViewModelCannotConnectMessage);
            }
        }

        private CustomNetSuiteMetadataCacheItem LoadItems(Collection<object> itemsCollection, NetSuiteConnectionDefaultPov pov)
        {
            // Clearing first keeps a repeated load from appending a second copy of the members.
            itemsCollection.Clear();
            itemsCollection.AddRange(_connection.GetTree(pov.DimensionType, string.Empty));

            // TryGetValue leaves path null when the configuration has no entry under this point of
            // view's key, and a null or blank path skips the tree lookup entirely.
            _connection.Configuration.TryGetValue(pov.Path, out var path);
            var saved = string.IsNullOrWhiteSpace(path)
                ? null
                : _connection.GetMetaDataCacheItemFromTree(path, itemsCollection, pov.DimensionType, string.Empty);
            // When the saved path is missing or not found in the tree, the first member of the
            // right type is chosen instead; objects of other types are skipped, and an empty tree
            // gives null.
            return saved ?? itemsCollection.OfType<CustomNetSuiteMetadataCacheItem>().FirstOrDefault();
        }
    }
}
