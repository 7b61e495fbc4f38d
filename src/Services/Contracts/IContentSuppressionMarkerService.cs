/*
 * Contract that, given a suppression marker bookmark in a table, returns the anchor ids it covers
 * for one data type.
 */
using System.Collections.Generic;

using Data;
using Data.Enums;

using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Internal;

namespace Services.Contracts
{
    public interface IContentSuppressionMarkerService
    {
        IReadOnlyCollection<string> GetCoveredAnchorIds(SubDocument subDocument, TableInfo tableInfo, IRatDocument document, Bookmark suppressionMarker, DataType dataType);
    }
}
