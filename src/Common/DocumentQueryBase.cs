/*
 * Base for queries about a single document, identified by a Guid set at construction.
 */
using Common.ServiceInfrastructure;

using System;

namespace Common
{
    public abstract class DocumentQueryBase : IQuery
    {
        protected DocumentQueryBase(Guid documentId)
        {
            this.DocumentId = documentId;
        }

        public Guid DocumentId { get; }
    }
}
