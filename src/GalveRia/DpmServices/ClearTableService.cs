/*
 * Empties a table editor of its variable rows, has the shared context run the table's refresh, and
 * optionally removes typed domain members left unused by that table. The three collaborating
 * services are injected once and checked for null when the object is built.
 */
using System;
using EnsureThat;
using JetBrains.Annotations;
using Common;
using Common.Extensions;
using Data.Interfaces;

namespace GalveRia.DpmServices
{
    internal sealed class ClearTableService : IClearTableService
    {
        private readonly IVariableRowTableRemovalService _variableRowTableRemovalService;
        private readonly ITypedDomainMemberRemovalService _typedDomainMemberRemovalService;
        private readonly IContext _context;

        public ClearTableService([NotNull] IVariableRowTableRemovalService variableRowTableRemovalService,
                                 [NotNull] ITypedDomainMemberRemovalService typedDomainMemberRemovalService,
                                 [NotNull] IContext context)
        {
            Ensure.That(variableRowTableRemovalService, nameof(variableRowTableRemovalService)).IsNotNull();
            Ensure.That(typedDomainMemberRemovalService, nameof(typedDomainMemberRemovalService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();
            _variableRowTableRemovalService = variableRowTableRemovalService;
            _typedDomainMemberRemovalService = typedDomainMemberRemovalService;
            _context = context;
        }

        public void ClearTable(ITableEditor targetTable, bool shouldDeleteUnusedTypedDomainItems)
        {
            _variableRowTableRemovalService.DeleteAllVariableRows(targetTable);
            // The refresh runs only after every variable row has been deleted, and goes through
            // the context as an Action rather than being called directly.
            _context.Invoke(new Action(targetTable.ForceRefresh));

            if (!shouldDeleteUnusedTypedDomainItems)
            {
                return;
            }

            // Cleanup comes last so members that only the just-deleted rows referenced now count
            // as unused; the table's single reference id is passed through Yield as the sequence
            // the service takes.
            _typedDomainMemberRemovalService.DeleteAllUnusedTypedDomainMembers(targetTable.Reference.ReferenceId.Yield());
        }
    }
}
