using Services.Presentation.Contracts;

namespace Services.Presentation.DocumentTagAnchorPosition
{
   /// <summary>
   /// Tag anchor selection in fixed-layout (DPM) documents.
   /// </summary>
   internal interface IFixedDocumentTagAnchorPositionService : IDocumentTagAnchorPositionService
   {
   }
}
