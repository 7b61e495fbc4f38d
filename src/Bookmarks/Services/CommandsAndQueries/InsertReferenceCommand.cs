/*
 * Immutable command pairing a reference name with what the reference shows, text or page number.
 * Unlike the other commands, its constructor stores both values without any checks.
 */
using System;
using Bookmarks.ViewModels;
using Common;

namespace Bookmarks.Services.CommandsAndQueries
{
    internal sealed class InsertReferenceCommand : DocumentCommandBase
    {
        public InsertReferenceCommand(Guid documentId, string referenceName, ReferenceData referenceData)
            : base(documentId)
        {
            ReferenceName = referenceName;
            ReferenceData = referenceData;
        }
        
        public string ReferenceName { get; }

        public ReferenceData ReferenceData { get; }
    }
}
