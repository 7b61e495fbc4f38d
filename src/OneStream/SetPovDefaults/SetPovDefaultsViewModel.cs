/*
 * Backs the dialog that sets default point-of-view members. On construction it builds one
 * PovViewModel for each POV dimension from a cloned tree of the connection's metadata. It
 * preselects each member from the connection's configuration, then validates all of them.
 * Confirming is allowed only while no POV reports errors. Each POV's ErrorsChanged event makes WPF
 * requery its commands, so the confirm button follows validation.
 */
using Common.Extensions;
using EnsureThat;
using log4net;
using Common.Interaction;
using OneStream.Models;
using System.Linq;
using System;
using System.Collections.Generic;
using OneStream.Properties;
using Services.Application.Contracts.MessageService;

namespace OneStream.SetPovDefaults
{
    public sealed class SetPovDefaultsViewModel : ConfirmationDialogViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SetPovDefaultsViewModel));
        private readonly IMessageService _messageService;
        private readonly OneStreamDataConnection _connection;

        public SetPovDefaultsViewModel(IMessageService messageService, OneStreamDataConnection connection)
        {
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _messageService = messageService;
            _connection = connection;

            // LoadInformation sets Povs before anything can throw, so validation and CanConfirm
            // always find a list, even if loading fails partway.
            LoadInformation();
            ValidateAllAsync();
        }

        public List<PovViewModel> Povs { get; private set; }

        /// <summary>
        /// With an empty Povs list, All returns true, so confirming is then allowed.
        /// </summary>
        protected override bool CanConfirm() => Povs.All(pov => !pov.HasErrors);

        private void LoadInformation()
        {
            try
            {
                Povs = new List<PovViewModel>();

                foreach (PovOneStreamDimension pov in OneStreamDimension.PovDimensions)
                {
                    // The tree is cloned before use because PovViewModel's DisplayItemType writes
                    // CustomDisplayItemsType onto each member of the hierarchy it holds.
                    OneStreamMemberCache hierarchy = _connection.Metadata.GetTree(pov).Clone();
                    Povs.Add(new PovViewModel(pov, pov.Name, hierarchy)
                    {
                        SelectedMember = TryFindItemFromConfiguration(hierarchy, pov),
                        DisplayItemType = MemberSelectorDisplayItemType.ShowName
                    });
                }

                // Existing perspectives might not be valid members
                foreach (PovViewModel povViewModel in Povs)
                {
                    povViewModel.ErrorsChanged += (object sender, System.ComponentModel.DataErrorsChangedEventArgs args) =>
                    {
                        // Just so CanConfirm gets re-evaluated
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    };
                }
            }
            catch (Exception e)
            {
                // Any failure is logged in full and the user sees only a generic message. Povs
                // keeps the POVs added before the failure.
                _logger.Error(e.ToString());
                _messageService.ShowError(Resources.SetPovDefaultsUnknownErrorMessage);
            }
        }

        private SingleDataAdaptorConfiguration.MemberViewModel TryFindItemFromConfiguration(OneStreamMemberCache hierarchy,
            OneStreamDimension pov)
        {
            string value = _connection.Configuration.TryGetValue(pov.Name);
            // With a missing, empty or whitespace configured value, the hierarchy's first member
            // is used, or null if the hierarchy is empty. Otherwise the result of TryFindMember is
            // used.
            if (string.IsNullOrWhiteSpace(value))
            {
                return hierarchy.FirstOrDefault();
            }

            return hierarchy.TryFindMember(value);
        }
    }
}
