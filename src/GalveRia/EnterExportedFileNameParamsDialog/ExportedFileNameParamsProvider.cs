/*
 * Asks the user, through a Prism confirmation dialog, for values of a file-naming convention's
 * non-automatic parameters before an export. TryGetParamValuesByName gathers those parameters for
 * the export type and skips the dialog when there are none. Otherwise it raises the named
 * interaction request with a new dialog view model and params carrying the parameter view model.
 * The callback keeps the dialog view model only on confirmation, and the values are read from it
 * afterwards. A dialog that is not confirmed yields false with an empty dictionary.
 */
using Unity;

using Common.Extensions;
using Data;
using Services.Contracts;
using System;
using System.Collections.Generic;
using System.Windows;

using Common.Constants;
using Common.Interaction;
using Services.Application.Contracts;

using EnsureThat;
using Prism.Interactivity.InteractionRequest;

namespace GalveRia.EnterExportedFileNameParamsDialog
{
    /// <summary>
    /// Provides the parameter values for <see cref="ManualParameter"/> parameters contained in the file name.
    /// </summary>
    internal sealed class ExportedFileNameParamsProvider : IExportedFileNameParamsProvider
    {
        // Data Members.
        private readonly Func<EnterExportedFileNameParamsDialogViewModel> _enterExportedFileNameParamsDialogViewModelFactory;
        private readonly IInteractionDialogService _interactionDialogService;

        // Construction.
        public ExportedFileNameParamsProvider(Func<EnterExportedFileNameParamsDialogViewModel> enterExportedFileNameParamsDialogViewModelFactory,
                                              IInteractionDialogService interactionDialogService)
        {
            Ensure.That(enterExportedFileNameParamsDialogViewModelFactory, nameof(enterExportedFileNameParamsDialogViewModelFactory)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
            
            _enterExportedFileNameParamsDialogViewModelFactory = enterExportedFileNameParamsDialogViewModelFactory;
            _interactionDialogService = interactionDialogService;
        }

        // IExportedFileNameParamsProvider implementation.
        public bool TryGetParamValuesByName(FileNamingConvention fileNamingConvention, string exportFormat, out IReadOnlyDictionary<string, string> paramValuesByName)
        {
            var nonAutomaticParameters = fileNamingConvention.GetNonAutomaticParameters(new[] { ToDocumentExportType(exportFormat) });
            if (nonAutomaticParameters.IsEmpty())
            {
                // Nothing to enter: succeed with an empty map and show no dialog.
                paramValuesByName = new Dictionary<string, string>();
                return true;
            }

            var viewModel = RaiseEnterExportedFileNameParamsDialogRequest(nonAutomaticParameters);
            if (viewModel == null)
            {
                // Null means the dialog was not confirmed; callers still get a non-null, empty
                // dictionary alongside false.
                paramValuesByName = new Dictionary<string, string>();
                return false;
            }

            paramValuesByName = viewModel.GetParameterValuesByName();
            return true;
        }

        private static DocumentExportType ToDocumentExportType(string exportFormat)
        {
            if (exportFormat != "xhtml")
            {
                throw new InvalidOperationException($"Unsupported '{exportFormat}' export format");
            }

            return DocumentExportType.XHtml;
        }

        private EnterExportedFileNameParamsDialogViewModel RaiseEnterExportedFileNameParamsDialogRequest(IEnumerable<ParameterBase> nonAutomaticParameters)
        {
            EnterExportedFileNameParamsDialogViewModel viewModel = null;
            // viewModel is returned right after Raise, so the callback must have set it by then;
            // if it has not run, null comes back and is treated as not confirmed.
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("EnterExportedFileNameParamsDialog")
                                     .Raise(new ConfirmationWithParams
                                            {
                                                Title = Common.Properties.Resources.ApplicationName,
                                                Content = _enterExportedFileNameParamsDialogViewModelFactory(),
                                                InteractionParams = CreateInteractionParams(nonAutomaticParameters)
                                            },
                                            confirmation =>
                                            {
                                                if (!confirmation.Confirmed)
                                                {
                                                    return;
                                                }

                                                // The cast expects Content to still be the dialog
                                                // view model supplied above.
                                                viewModel = (EnterExportedFileNameParamsDialogViewModel)confirmation.Content;
                                            });

            return viewModel;
        }

        private static IInteractionParams CreateInteractionParams(IEnumerable<ParameterBase> nonAutomaticParameters)
        {
            // The parameter view model is built while the request object is initialised, so an
            // unsupported parameter type throws before Raise is called.
            return new EnterExportedFileNameParamsDialogInteractionParams(new EnterExportedFileNameParamsViewModel(nonAutomaticParameters));
        }
    }
}
