/*
 * FluentValidation rules for the connection form view model: a name that is non-empty and unique,
 * an absolute http or https URL, a selected server, a manual server when the server list is empty,
 * and a selected application and database. The add-mode flag given to the constructor decides
 * whether the connection being edited counts against name uniqueness. Rules for the application
 * and database check their lists before their values, so an empty list gets its own message.
 */
using System;
using System.Linq;
using DataAdaptors.Common.GenericDataConnection;
using FluentValidation;

namespace Essbase.EssbaseConnectionForm
{
    internal sealed class EssbaseConnectionViewModelValidator : AbstractValidator<EssbaseConnectionViewModelBase>
    {
        /// <summary>
        /// True when a new connection is being added; false when an existing one is edited.
        /// </summary>
        private readonly bool _isInAddMode;

        public EssbaseConnectionViewModelValidator(bool isInAddMode)
        {
            // ReSharper disable once ImplicitlyCapturedClosure
            // ReSharper disable once VirtualMemberCallInContructor
            _isInAddMode = isInAddMode;

            // Note that rules execute in order
            RuleFor( vm => vm.Name )
                .NotEmpty().WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelNameEmptyMessage )
                .Must( BeUniqueName ).WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelNameAlreadyExistsMessage );

            // Empty URLs get their own message before the format check in BeHttpOrHttps.
            RuleFor( vm => vm.Url )
                .NotEmpty().WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelEmptyURLValidationMessage )
                .Must(BeHttpOrHttps)
                .WithMessage(Properties.Resources.EssbaseConnectionEditorViewModelInValidURLValidationMessage);

            RuleFor( vm => vm.SelectedServer ).NotEmpty().WithMessage(Properties.Resources.EssbaseConnectionFormServerNotSelectedErrorMessage);
            // The value alone cannot decide this rule; it also depends on whether the Servers list
            // has items.
            RuleFor( vm => vm.ManualServer )
                .Must( BeNotEmptyWhenNoServers )
                .WithMessage(Properties.Resources.EssbaseConnectionFormNoServersErrorMessage);

            // An empty Applications collection produces a message separate from the
            // empty-selection one, telling the user there was nothing to pick.
            RuleFor( vm => vm.SelectedApplication )
                .Must( BeSelectableApplication )
                    .WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelApplicationCollectionEmptyValidationErrorMessage )
                .NotEmpty()
                    .WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelApplicationEmptyValidationErrorMessage );

            RuleFor( vm => vm.SelectedDatabase )
                .Must( BeSelectableDatabase )
                    .WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelDatabaseCollectionEmptyValidationErrorMessage )
                .NotEmpty()
                    .WithMessage( Properties.Resources.EssbaseConnectionEditorViewModelDatabaseEmptyValidationErrorMessage );
        }

        /// <summary>
        /// Compares trimmed input case-insensitively against stored names. Example: editing "Sales"
        /// and keeping "sales " passes because the selected connection is skipped; in add mode
        /// every connection is compared, so it fails.
        /// </summary>
        private bool BeUniqueName(EssbaseConnectionViewModelBase vm, string value )
        {
            return vm.Parent.Connections.Where( c => _isInAddMode || c.UniqueId != vm.Parent.SelectedConnection?.UniqueId )
                     .All( c => ! string.Equals( c.Name, value?.Trim(), StringComparison.InvariantCultureIgnoreCase ) );
        }

        private static bool BeHttpOrHttps(string url) 
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) &&
                   ( url.StartsWith("http:",  StringComparison.InvariantCultureIgnoreCase) ||
                     url.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase) );
        }

        // Work around the expectation that we should not deal with lists directly through the form
        //  (the list is needed to decide if we should show the list or the manual entry box)
        private static bool BeNotEmptyWhenNoServers( EssbaseConnectionViewModelBase vm, string server )
        {
            // Passes when the text is non-blank or at least one server is listed.
            return !string.IsNullOrWhiteSpace( server ) || vm.Servers.Any();
        }

        /// <summary>
        /// Ignores the value and checks only that the list has items; emptiness of the selection is
        /// left to NotEmpty.
        /// </summary>
        private static bool BeSelectableApplication( EssbaseConnectionViewModelBase vm, object value )
        {
            return vm.Applications.Any();
        }
        
        private static bool BeSelectableDatabase( EssbaseConnectionViewModelBase vm, object value )
        {
            return vm.Databases.Any();
        }
    }
}
