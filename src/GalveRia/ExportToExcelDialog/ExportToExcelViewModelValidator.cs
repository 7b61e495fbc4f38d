/*
 * Checks the export view model's connection name when auto-connect and import-template creation
 * are both on. In that case the name must be non-empty and must not match an existing Excel
 * connection of the current document. With any other combination of the two flags no rule runs, so
 * the name may be empty.
 */
using System.Linq;
using EnsureThat;
using FluentValidation;
using Excel;
using Services.Contracts.CurrentDocument;
using DefaultValidatorExtensions = FluentValidation.DefaultValidatorExtensions;
using DefaultValidatorOptions = FluentValidation.DefaultValidatorOptions;
using Resources = GalveRia.Properties.Resources;

namespace GalveRia.ExportToExcelDialog
{
    internal sealed class ExportToExcelViewModelValidator : AbstractValidator<ExportToExcelViewModel>
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public ExportToExcelViewModelValidator(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _currentDocumentService = currentDocumentService;

            When(
                vm => vm.IsAutoConnectAndLink && vm.IsCreateImportTemplate,
                () =>
                {
                    // The nested static calls build NotEmpty with its empty-name message, followed
                    // by Must(BeNewExcelConnection) with its already-exists message.
                    DefaultValidatorOptions.WithMessage(
                        DefaultValidatorExtensions.Must(
                            DefaultValidatorOptions.WithMessage(
                                DefaultValidatorExtensions.NotEmpty(RuleFor(vm => vm.ConnectionName)),
                                Resources.ExportToExcelViewModelConnectionNameEmptyMessage
                            ),
                            BeNewExcelConnection
                        ),
                        Resources.ExportToExcelViewModelConnectionAlreadyExistsMessage
                    );
                }
            );
        }

        /// <summary>
        /// Compares only against connections of the Excel type, using ordinal, case-sensitive
        /// equality. With an Excel connection named Sales, the name Sales fails and sales passes.
        /// </summary>
        private bool BeNewExcelConnection(string connectionName) =>
            !_currentDocumentService.CurrentDocument.Connections.Items
                .Any(c => c.ConnectionType == ExcelConnectionProvider.ConnectionType && c.Name == connectionName);
    }
}
