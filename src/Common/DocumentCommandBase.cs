/*
 * Base for commands aimed at a single document, identified by a Guid fixed at construction.
 */
using System;

using Common.ServiceInfrastructure;

namespace Common
{
    public abstract class DocumentCommandBase : ICommand
    {
        protected DocumentCommandBase(Guid documentId)
        {
            this.DocumentId = documentId;
        }

        public Guid DocumentId { get; }
    }
}
