/*
 * Checks that every connection in a document uses a licensed connection type. It collects the
 * connection types supported by the providers the data service reports as available for the
 * document. It compares each document connection's type against them with exact string matching,
 * and on failure lists the distinct unmatched types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using DocumentManagement.Properties;
using Services.Contracts.Data;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class UnlicensedConnectionsValidator : IOpenDocumentValidator
    {
        private readonly IDataService _dataService;

        public UnlicensedConnectionsValidator(IDataService dataService)
        {
            Ensure.That(dataService, "dataService").IsNotNull();

            _dataService = dataService;
        }

        public OpenDocumentValidationResult Validate(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            var availableConnectionTypes = GetLicensedConnectionTypes(document);
            // The available types stay a lazy sequence, so each Contains check in
            // GetUnlicensedConnections re-enumerates the providers and their supported types.
            var unlicensedConnections = GetUnlicensedConnections(GetDocumentConnectionTypes(document), availableConnectionTypes);

            // The unlicensed list is already materialised, so Any and the message loop see the
            // same entries.
            return unlicensedConnections.Any()
                ? new OpenDocumentValidationResult(false, GetErrorMessage(unlicensedConnections))
                : new OpenDocumentValidationResult(true);
        }

        private IEnumerable<string> GetLicensedConnectionTypes(IRatDocument document)
        {
            return GetConnectionTypes(GetLicensedConnectionProviders(document));
        }

        private IEnumerable<ConnectionProviderInfo> GetLicensedConnectionProviders(IRatDocument document)
        {
            return _dataService.GetAvailableConnectionProviderInfos(document);
        }

        private static IEnumerable<string> GetConnectionTypes(IEnumerable<ConnectionProviderInfo> connectionProviders)
        {
            return connectionProviders.SelectMany(cp => cp.GetSupportedConnectionTypes());
        }

        private static IEnumerable<string> GetDocumentConnectionTypes(IRatDocument document)
        {
            return document.Connections.Items.Select(c => c.ConnectionType);
        }

        private static IReadOnlyCollection<string> GetUnlicensedConnections(
            IEnumerable<string> documentConnectionTypes, IEnumerable<string> availableConnectionTypes)
        {
            // Distinct lists a type once however many connections use it: two connections of type
            // "Sql" and one of "Odbc", with only "Odbc" licensed, yield just "Sql".
            return documentConnectionTypes.Where(cn => !availableConnectionTypes.Contains(cn)).Distinct().ToReadOnly();
        }

        /// <summary>
        /// Builds the resource header line followed by one "- type" line per unlicensed type. Each
        /// line ends with a newline, including the last.
        /// </summary>
        private static string GetErrorMessage(IEnumerable<string> unlicensedConnections)
        {
            StringBuilder resultMessageBuilder = new StringBuilder();

            resultMessageBuilder.AppendLine(Resources.OpenFileCommandEndFileOpenUnlicensedAdaptors);

            foreach (string unlicensedConnection in unlicensedConnections)
            {
                resultMessageBuilder.AppendLine("- " + unlicensedConnection);
            }

            return resultMessageBuilder.ToString();
        }
    }
}
