/*
 * Hides non-printable data objects, either across a whole IRatDocument or in a rich-edit Document
 * using a given set of non-printable tag anchors.
 */
using System.Collections.Generic;
using Data;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Export.Contracts;

public interface IDataObjectSuppressionService
{
   void SuppressNonPrintableDataObjects(IRatDocument document);

   void SuppressNonPrintableDataObjects(Document document, IReadOnlyCollection<ITagAnchor> nonPrintableTagAnchors);
}
