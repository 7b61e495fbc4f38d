/*
 * Shared fields for commands that add a segment item. The document id goes to DocumentCommandBase
 * through the constructor, and every other field is filled in through its setter after
 * construction.
 */
using System;
using Common;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal abstract class AddNewSegmentItemCommandBase : DocumentCommandBase
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public Guid? SuppressionRuleId { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public bool IsHidden { get; set; }

        protected AddNewSegmentItemCommandBase(Guid documentId)
            : base(documentId)
        {
        }
    }
}
