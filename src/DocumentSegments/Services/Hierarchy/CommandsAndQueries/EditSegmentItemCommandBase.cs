/*
 * Shared fields for editing an existing item, selected by Id. Unlike the add base class, it has no
 * ParentId or Order, so edits cannot relocate an item.
 */
using System;
using Common;
using Data;

namespace DocumentSegments.Services.Hierarchy.CommandsAndQueries
{
    internal abstract class EditSegmentItemCommandBase : DocumentCommandBase
    {
        protected EditSegmentItemCommandBase(Guid documentId)
            : base(documentId)
        {
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid? SuppressionRuleId { get; set; }

        public bool IsHidden { get; set; }
    }
}
