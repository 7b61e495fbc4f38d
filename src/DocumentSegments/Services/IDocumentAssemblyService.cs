/*
 * Public entry point that builds a document from its segments and returns an assembly result; the
 * optional hidden-section-content flag defaults to false. It also deletes orphaned tags identified
 * by their anchor ids.
 */
using System.Collections.Generic;

using Common.Logging;
using Data;

using DevExpress.XtraRichEdit.API.Native;

using DocumentSegments.Services.Models;

using EnsureThat;


using static SuccincT.Functional.F;

namespace DocumentSegments.Services
{
    public interface IDocumentAssemblyService
    {
        DocumentAssemblyResult AssembleDocumentFromSegments(IRatDocument document, bool shouldShowHiddenSectionContent = false);

        void DeleteOrphanedTagsByAnchorIds(IRatDocument document, IReadOnlyCollection<string> tagAnchorIds);
    }
}
